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
        private static readonly string database = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "contosodb.mdf");
        private readonly Queue<string> answers = new Queue<string>();
        private readonly List<string> boxes = new List<string>();
        private readonly Timer timer = new Timer();
        private Clients form;

        public ClientsTests()
        {
            File.Delete(database);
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
            this.Save("jane doe", "a12");
            this.Save("tom kid", "");
            Assert.Equal(new[] { "JANE DOE|A12|555|LIB|FEMALE|STAFF" }, Rows("Client"));
            Assert.Equal(new[] { "TOM KID||555|LIB|FEMALE|STAFF" }, Rows("Client2"));
            Assert.Equal(new[] { "JANE DOE", "TOM KID" }, this.Grid());
            this.form.Dispose();
            this.form = this.Open();
            Assert.Equal(new[] { "JANE DOE", "TOM KID" }, this.Grid());
            Assert.Empty(this.boxes);
        }

        private Clients Open()
        {
            Clients clients = new Clients();
            clients.Show();
            return clients;
        }

        private T Find<T>(string name) where T : Control
        {
            return (T) this.form.Controls.Find(name, true).Single();
        }

        private void Save(string name, string id)
        {
            this.Find<TextBox>("txt_Client_Name").Text = name;
            this.Find<MaskedTextBox>("txt_Client_ID").Text = id;
            this.Find<TextBox>("txt_Client_Phone").Text = "555";
            this.Find<TextBox>("txt_Client_WorkPlace").Text = "lib";
            this.Find<ComboBox>("comboClientGender").Text = "Female";
            this.Find<ComboBox>("comboCategory").Text = "Staff";
            this.Find<Button>("btn_Save_Client").PerformClick();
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
                        rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(reader.GetString)));
                    }
                }
            }
            return rows.ToArray();
        }

        private void AnswerBox(object sender, EventArgs e)
        {
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(open => !(open is Clients) && open.Visible);
            if (box != null)
            {
                string answer = this.answers.Count > 0 ? this.answers.Dequeue() : "OK";
                this.boxes.Add(box.Text);
                box.Controls.OfType<Button>().First(button => button.Text.Replace("&", "") == answer).PerformClick();
            }
        }
    }
}
