namespace WindowsFormsApplication1.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Mono.Data.Sqlite;
    using Xunit;

    /// <summary>
    /// Drives the form as a user does, on a fresh database file for each test. Message boxes are
    /// answered from a queue of button texts (OK when it is empty) and their captions recorded.
    /// </summary>
    public class ClientsTests : IDisposable
    {
        /// <summary>
        /// Rows are read straight from this file, so it must be the file the form writes to.
        /// </summary>
        private static readonly string database = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "contosodb.mdf");
        private readonly Queue<string> answers = new Queue<string>();
        private readonly List<string> boxes = new List<string>();
        private readonly Timer timer = new Timer();
        private Clients form;

        public ClientsTests()
        {
            // Each test starts with no database file; File.Delete does nothing when the file is
            // absent.
            File.Delete(database);
            // The boxes are modal, so PerformClick blocks until one is closed; their message loop
            // still runs this timer, which answers them.
            this.timer.Interval = 50;
            this.timer.Tick += this.AnswerBox;
            this.timer.Start();
            this.form = this.Open();
        }

        public void Dispose()
        {
            this.timer.Dispose();
            this.form.Dispose();
        }

        [Fact]
        public void SaveAddsUpperCasedToTheTableTheIdChooses_AndTheWindowOpensListingBoth()
        {
            this.SaveJaneAndTom();
            // A client with an ID goes to Client and one without goes to Client2, whose ID column
            // stays empty.
            Assert.Equal(new[] { "JANE DOE|A12|555|LIB|FEMALE|STAFF" }, Rows("Client"));
            Assert.Equal(new[] { "TOM KID||555|LIB|MALE|JUNIOR" }, Rows("Client2"));
            Assert.Equal(new[] { "JANE DOE", "TOM KID" }, this.Grid());
            // Reopening proves the grid is filled from the file, not from what the form kept.
            this.form.Dispose();
            this.form = this.Open();
            Assert.Equal(new[] { "JANE DOE", "TOM KID" }, this.Grid());
            Assert.Empty(this.boxes);
        }

        [Fact]
        public void ClickLoadsARowAndSaveEditsIt_InClientByIdAndInClient2ByName()
        {
            this.SaveJaneAndTom();
            this.ClickRow("JANE DOE");
            Assert.Equal("A12", this.Find<MaskedTextBox>("txt_Client_ID").Text);
            Assert.Equal("Edit", this.Find<Button>("btn_Save_Client").Text);
            this.Find<TextBox>("txt_Client_Name").Text = "jane roe";
            // A lower-case ID matching the stored one edits that row instead of adding another.
            this.Find<MaskedTextBox>("txt_Client_ID").Text = "a12";
            this.Find<TextBox>("txt_Client_Phone").Text = "777";
            this.Find<Button>("btn_Save_Client").PerformClick();
            Assert.Equal(new[] { "JANE ROE|A12|777|LIB|FEMALE|STAFF" }, Rows("Client"));
            this.ClickRow("TOM KID");
            this.Find<TextBox>("txt_Client_Name").Text = "tom kid";
            this.Find<TextBox>("txt_Client_Phone").Text = "888";
            this.Find<Button>("btn_Save_Client").PerformClick();
            Assert.Equal(new[] { "TOM KID||888|LIB|MALE|JUNIOR" }, Rows("Client2"));
            Assert.Equal("Save", this.Find<Button>("btn_Save_Client").Text);
            // Mono's combos keep their index through Reseting, so another row is loaded first.
            this.ClickRow("JANE ROE");
            this.ClickRow("TOM KID");
            // A Client2 row is found by name, so giving it an ID changes that row in place and it
            // stays in Client2.
            this.Find<MaskedTextBox>("txt_Client_ID").Text = "t7";
            this.Find<Button>("btn_Save_Client").PerformClick();
            Assert.Equal(new[] { "TOM KID|T7|888|LIB|MALE|JUNIOR" }, Rows("Client2"));
            Assert.Empty(this.boxes);
        }

        [Fact]
        public void SearchFindsByIdWithTheButtonAndByNameWithEnter_AndNobodyChangesNothing()
        {
            this.SaveJaneAndTom();
            TextBox search = this.Find<TextBox>("txt_Search_Client");
            search.Text = "A12";
            this.Find<Button>("btn_Search").PerformClick();
            Assert.Equal("JANE DOE", this.Find<TextBox>("txt_Client_Name").Text);
            Assert.Equal("Edit", this.Find<Button>("btn_Save_Client").Text);
            Assert.Equal(new[] { "JANE DOE" }, this.Grid());
            search.Text = "tom kid";
            // Enter searches by name; the key is raised through the protected handler, as typing
            // it would.
            Raise(search, "OnKeyDown", new KeyEventArgs(Keys.Return));
            Assert.Equal("TOM KID", this.Find<TextBox>("txt_Client_Name").Text);
            Assert.Equal(new[] { "TOM KID" }, this.Grid());
            Assert.Empty(this.boxes);
            search.Text = "nobody";
            this.Find<Button>("btn_Search").PerformClick();
            // A search that finds nobody shows one box and leaves the form and grid as they were.
            Assert.Equal(new[] { "Confirmation Message" }, this.boxes);
            Assert.Equal("TOM KID", this.Find<TextBox>("txt_Client_Name").Text);
            Assert.Equal(new[] { "TOM KID" }, this.Grid());
        }

        [Fact]
        public void DoubleClickDeletesAfterTwoYes_FromEitherTable_AndNoDeletesNothing()
        {
            this.SaveJaneAndTom();
            this.Save("ann kid", "", "Female", "Junior");
            this.ClickRow("TOM KID");
            this.Find<MaskedTextBox>("txt_Client_ID").Text = "t7";
            this.Find<Button>("btn_Save_Client").PerformClick();
            // Answering No to the first box ends the delete after that one box.
            this.answers.Enqueue("No");
            this.ClickRow("JANE DOE");
            Raise(this.Find<DataGridView>("dataClientTable"), "OnDoubleClick", EventArgs.Empty);
            Assert.Single(this.boxes);
            Assert.Single(Rows("Client"));
            foreach (string name in new[] { "JANE DOE", "TOM KID", "ANN KID" })
            {
                this.answers.Enqueue("Yes");
                this.answers.Enqueue("Yes");
                this.ClickRow(name);
                Raise(this.Find<DataGridView>("dataClientTable"), "OnDoubleClick", EventArgs.Empty);
            }
            Assert.Empty(Rows("Client"));
            Assert.Empty(Rows("Client2"));
            Assert.Empty(this.Grid());
            // One box for the refused delete, then two for each of three deletions: 1 + 3 × 2 = 7.
            Assert.Equal(7, this.boxes.Count);
        }

        [Fact]
        public void RefreshFromTheToolStripAndTheMenuClearsTheFormAndListsEverything()
        {
            this.SaveJaneAndTom();
            ToolStripItem[] refreshes = { this.Find<ToolStrip>("toolStrip1").Items["toolStripLabel1"], this.form.ContextMenuStrip.Items["refreshToolStripMenuItem"] };
            foreach (ToolStripItem refresh in refreshes)
            {
                this.Find<TextBox>("txt_Search_Client").Text = "A12";
                this.Find<Button>("btn_Search").PerformClick();
                Assert.Equal(new[] { "JANE DOE" }, this.Grid());
                refresh.PerformClick();
                Assert.Equal("", this.Find<TextBox>("txt_Client_Name").Text);
                Assert.Equal("", this.Find<MaskedTextBox>("txt_Client_ID").Text);
                Assert.Equal("", this.Find<TextBox>("txt_Search_Client").Text);
                Assert.Equal("Save", this.Find<Button>("btn_Save_Client").Text);
                Assert.Equal(new[] { "JANE DOE", "TOM KID" }, this.Grid());
            }
        }

        [Fact]
        public void TheMinimiseButtonMinimisesAndTheCloseButtonCloses()
        {
            // With no window manager under Xvfb a shown window stays as it is, so this one is not shown.
            using (Clients hidden = new Clients())
            {
                // PerformClick does nothing on a button that cannot be selected, as on an unshown
                // form, so OnClick is called directly.
                Raise(hidden.Controls.Find("button3", true).Single(), "OnClick", EventArgs.Empty);
                Assert.Equal(FormWindowState.Minimized, hidden.WindowState);
            }
            this.Find<Button>("button2").PerformClick();
            Assert.True(this.form.IsDisposed);
        }

        private Clients Open()
        {
            Clients clients = new Clients();
            // Shown so that buttons are selectable and PerformClick takes effect.
            clients.Show();
            return clients;
        }

        private T Find<T>(string name) where T : Control
        {
            return (T) this.form.Controls.Find(name, true).Single();
        }

        private void SaveJaneAndTom()
        {
            this.Save("jane doe", "a12", "Female", "Staff");
            this.Save("tom kid", "", "Male", "Junior");
        }

        private void Save(string name, string id, string gender, string category)
        {
            this.Find<TextBox>("txt_Client_Name").Text = name;
            this.Find<MaskedTextBox>("txt_Client_ID").Text = id;
            this.Find<TextBox>("txt_Client_Phone").Text = "555";
            this.Find<TextBox>("txt_Client_WorkPlace").Text = "lib";
            this.Find<ComboBox>("comboClientGender").Text = gender;
            this.Find<ComboBox>("comboCategory").Text = category;
            this.Find<Button>("btn_Save_Client").PerformClick();
        }

        private void ClickRow(string name)
        {
            DataGridView grid = this.Find<DataGridView>("dataClientTable");
            // Column 0 holds the name and the new-row placeholder is skipped; the cell is made
            // current before the click is raised.
            grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().First(row => !row.IsNewRow && row.Cells[0].Value.ToString() == name).Cells[0];
            Raise(grid, "OnClick", EventArgs.Empty);
        }

        private static void Raise(Control control, string method, EventArgs e)
        {
            // The On methods are protected, so they are reached by reflection.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }

        private string[] Grid()
        {
            return this.Find<DataGridView>("dataClientTable").Rows.Cast<DataGridViewRow>().Where(row => !row.IsNewRow).Select(row => row.Cells[0].Value.ToString()).ToArray();
        }

        private static string[] Rows(string table)
        {
            List<string> rows = new List<string>();
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + database))
            {
                connection.Open();
                using (SqliteDataReader reader = new SqliteCommand("select * from [" + table + "]", connection).ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // All columns are read as text and joined with |, so an empty ID shows as
                        // ||.
                        rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(reader.GetString)));
                    }
                }
            }
            return rows.ToArray();
        }

        private void AnswerBox(object sender, EventArgs e)
        {
            // Any visible form other than a Clients window is taken as the open box.
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(open => !(open is Clients) && open.Visible);
            if (box != null)
            {
                string answer = this.answers.Count > 0 ? this.answers.Dequeue() : "OK";
                this.boxes.Add(box.Text);
                // & marks the access key in a button's text, so it is removed before comparing.
                box.Controls.OfType<Button>().First(button => button.Text.Replace("&", "") == answer).PerformClick();
            }
        }
    }
}
