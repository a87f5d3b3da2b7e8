/*
 * Lets a Windows Forms window list, search, add, edit and delete client records held in two SQL
 * Server tables: [Client], whose rows are found by id_number, and [Client2], whose rows are found
 * by name. The form's text fields hold the current record. Clicking a grid row or searching fills
 * them, and the Save button's text ("Save" or "Edit") decides whether saving inserts or updates.
 * The database methods share one connection. Each opens it, runs its command and closes it before
 * calling another method that opens it again. Reseting clears the fields, restores "Save" and
 * reloads the grid from both tables.
 */
namespace WindowsFormsApplication1
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Windows.Forms;

    public partial class Clients : Form
    {
        /// <summary>
        /// The one connection that every database method of the form uses. It must be closed before
        /// a method that opens it is called, because calling Open on an already-open SqlConnection
        /// throws.
        /// </summary>
        SqlConnection con = new SqlConnection(@"Data Source=(LocalDB)\MSSQLLocalDB;AttachDbFilename=C:\Users\LibraryUser\Documents\contosodb.mdf;Integrated Security=True;Connect Timeout=30");
        SqlCommand command = new SqlCommand();

        public Clients()
        {
            this.InitializeComponent();
            // The grid is filled as soon as the controls exist, so the window opens showing every
            // client from both tables.
            this.Display_Clients();
        }

        private void btn_Reset_Click(object sender, EventArgs e)
        {
            this.Reseting();
        }

        private void btn_Save_Client_Click(object sender, EventArgs e)
        {
            this.Client_Insertion_Updation();
        }

        private void btn_Search_Click(object sender, EventArgs e)
        {
            this.clientSearch();
        }

        /// <summary>
        /// Looks up the search text as an id_number in [Client]. When no row is found, or the
        /// query throws, the text is looked up as a name in [Client2].
        /// </summary>
        public void clientSearch()
        {
            try
            {
                this.con.Open();
                SqlCommand command = new SqlCommand("Select * from [Client] where id_number = @id_number", this.con);
                command.Parameters.AddWithValue("@id_number", this.txt_Search_Client.Text);
                SqlDataReader reader = command.ExecuteReader();
                // Only the first matching row is read. Columns are taken by position in the same
                // order the inserts write them (name, id_number, phone, work_place, gender,
                // category), so reader[1] is the ID.
                if (reader.Read())
                {
                    this.txt_Client_Name.Text = reader[0].ToString();
                    this.txt_Client_ID.Text = reader[1].ToString();
                    this.txt_Client_Phone.Text = reader[2].ToString();
                    this.txt_Client_WorkPlace.Text = reader[3].ToString();
                    this.comboClientGender.Text = reader[4].ToString();
                    this.comboCategory.Text = reader[5].ToString();
                    // With the button reading "Edit", the next Save click goes to Client_Updation
                    // instead of inserting a new row.
                    this.btn_Save_Client.Text = "Edit";
                    this.lbl_Message.Text = this.txt_Client_Name.Text + "'s information";
                    // Closed here because specificClient opens the same connection to narrow the
                    // grid to this client.
                    this.con.Close();
                    this.specificClient();
                }
                else
                {
                    // No [Client] row has this ID, so the search text is tried as a [Client2]
                    // name.
                    this.con.Close();
                    this.clientSearchAdultJunior();
                }
            }
            catch (Exception)
            {
                // Any failure, including a failure to open the connection, falls through to the
                // name search. The connection is closed first so that search can open it.
                this.con.Close();
                this.clientSearchAdultJunior();
            }
        }

        public void clientSearchAdultJunior()
        {
            SqlCommand command = new SqlCommand("Select * from [Client2] where name = @name", this.con);
            command.Parameters.AddWithValue("@name", this.txt_Search_Client.Text);
            try
            {
                this.con.Open();
                // The using block disposes the reader when the block ends, whichever branch runs.
                using (SqlDataReader dataReader = command.ExecuteReader())
                {
                    if (dataReader.Read())
                    {
                        this.txt_Client_Name.Text = dataReader[0].ToString();
                        this.txt_Client_ID.Text = dataReader[1].ToString();
                        this.txt_Client_Phone.Text = dataReader[2].ToString();
                        this.txt_Client_WorkPlace.Text = dataReader[3].ToString();
                        this.comboClientGender.Text = dataReader[4].ToString();
                        this.comboCategory.Text = dataReader[5].ToString();
                        this.btn_Save_Client.Text = "Edit";
                        this.lbl_Message.Text = this.txt_Client_Name.Text + "'s information";
                        // Closed before specificClientAdultJunior, which reopens the connection to
                        // show only rows with this name.
                        this.con.Close();
                        this.specificClientAdultJunior();
                    }
                    else
                    {
                        // Reached only when neither the ID lookup in [Client] nor the name lookup
                        // here found a row.
                        MessageBox.Show("Client Does not Exist...!", "Confirmation Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                this.con.Close();
            }
            finally
            {
                // There is no catch here, so an exception reaches the caller after the connection
                // has been closed. Calling Close on an already-closed connection does nothing.
                this.con.Close();
            }
        }

        /// <summary>
        /// Picks the table from the ID field and the action from the button text. For example, ID
        /// "ab12" with "Save" inserts into [Client] with id_number "AB12". An empty ID with "Save"
        /// inserts into [Client2] with an empty id_number. "Edit" always goes to Client_Updation,
        /// which makes the same ID test.
        /// </summary>
        public void Client_Insertion_Updation()
        {
            if (!this.txt_Client_ID.Text.Equals(""))
            {
                if (this.btn_Save_Client.Text == "Save")
                {
                    try
                    {
                        this.con.Open();
                        SqlCommand sqlCommand = this.con.CreateCommand();
                        sqlCommand.CommandType = CommandType.Text;
                        // The column list is omitted, so the values must follow the table's column
                        // order exactly.
                        sqlCommand.CommandText = "insert into [Client] values(@name, @id_number, @phone, @work_place, @gender, @category)";
                        // Every value is stored upper-cased. Updates match on upper-cased keys for
                        // this reason.
                        sqlCommand.Parameters.AddWithValue("@name", this.txt_Client_Name.Text.ToUpper());
                        sqlCommand.Parameters.AddWithValue("@id_number", this.txt_Client_ID.Text.ToUpper());
                        sqlCommand.Parameters.AddWithValue("@phone", this.txt_Client_Phone.Text.ToUpper());
                        sqlCommand.Parameters.AddWithValue("@work_place", this.txt_Client_WorkPlace.Text.ToUpper());
                        sqlCommand.Parameters.AddWithValue("@gender", this.comboClientGender.Text.ToUpper());
                        sqlCommand.Parameters.AddWithValue("@category", this.comboCategory.Text.ToUpper());
                        sqlCommand.ExecuteNonQuery();
                        this.con.Close();
                        // The grid is reloaded so the new row shows. Reseting then clears the form
                        // and sets the button back to "Save".
                        this.Display_Clients();
                        this.Reseting();
                    }
                    catch (Exception exception)
                    {
                        // The exception text is shown and the fields keep what was typed, so the
                        // user can correct it and save again.
                        MessageBox.Show(exception.Message, "Confirmation Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        this.con.Close();
                    }
                }
                else
                {
                    this.Client_Updation();
                }
            }
            else if (this.btn_Save_Client.Text == "Save")
            {
                try
                {
                    this.con.Open();
                    SqlCommand command = this.con.CreateCommand();
                    command.CommandType = CommandType.Text;
                    // On this path id_number is bound to the empty ID text, so a [Client2] row can
                    // only be found again by its name.
                    command.CommandText = "insert into [Client2] values(@name, @id_number, @phone, @work_place, @gender, @category)";
                    command.Parameters.AddWithValue("@name", this.txt_Client_Name.Text.ToUpper());
                    command.Parameters.AddWithValue("@id_number", this.txt_Client_ID.Text.ToUpper());
                    command.Parameters.AddWithValue("@phone", this.txt_Client_Phone.Text.ToUpper());
                    command.Parameters.AddWithValue("@work_place", this.txt_Client_WorkPlace.Text.ToUpper());
                    command.Parameters.AddWithValue("@gender", this.comboClientGender.Text.ToUpper());
                    command.Parameters.AddWithValue("@category", this.comboCategory.Text.ToUpper());
                    command.ExecuteNonQuery();
                    this.con.Close();
                    this.Display_Clients();
                    this.Reseting();
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message, "Confirmation Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.con.Close();
                }
            }
            else
            {
                this.Client_Updation();
            }
        }

        /// <summary>
        /// Applies the form's values to an existing record. With an ID it updates [Client] by
        /// id_number, and with no ID it updates [Client2] by name. Whichever column is the match
        /// key is not itself changed, so the name of a [Client2] record and the ID of a [Client]
        /// record are never changed here.
        /// </summary>
        public void Client_Updation()
        {
            if (!this.txt_Client_ID.Text.Equals(""))
            {
                try
                {
                    this.con.Open();
                    SqlCommand sqlCommand = this.con.CreateCommand();
                    sqlCommand.CommandType = CommandType.Text;
                    sqlCommand.CommandText = "Update [Client] set name = @name, phone = @phone, work_place = @work_place, gender = @gender, category = @category where id_number = @id_number";
                    sqlCommand.Parameters.AddWithValue("@name", this.txt_Client_Name.Text.ToUpper());
                    sqlCommand.Parameters.AddWithValue("@phone", this.txt_Client_Phone.Text.ToUpper());
                    sqlCommand.Parameters.AddWithValue("@work_place", this.txt_Client_WorkPlace.Text.ToUpper());
                    sqlCommand.Parameters.AddWithValue("@gender", this.comboClientGender.Text.ToUpper());
                    sqlCommand.Parameters.AddWithValue("@category", this.comboCategory.Text.ToUpper());
                    // The key is upper-cased as the ID was when it was inserted.
                    sqlCommand.Parameters.AddWithValue("@id_number", this.txt_Client_ID.Text.ToUpper());
                    if (sqlCommand.ExecuteNonQuery() == 0)
                    {
                        // No [Client] row has this ID, so the record is a [Client2] one given an
                        // ID, and it is matched there by name.
                        sqlCommand.CommandText = "Update [Client2] set id_number = @id_number, phone = @phone, work_place = @work_place, gender = @gender, category = @category where name = @name";
                        // Reuses the parameters already bound above. Here @name becomes the match
                        // key and @id_number a new value.
                        sqlCommand.ExecuteNonQuery();
                    }
                    this.con.Close();
                    this.Display_Clients();
                    this.Reseting();
                }
                catch (Exception)
                {
                    // Every exception gets this same message, whether it comes from the connection
                    // or from the SQL itself.
                    MessageBox.Show("Connection error..!\n1. Make sure your computer is connected\n2. Check on your server connection", "Error Message!");
                    this.con.Close();
                }
            }
            else
            {
                try
                {
                    this.con.Open();
                    SqlCommand command = this.con.CreateCommand();
                    command.CommandType = CommandType.Text;
                    // An ID typed into a [Client2] record that had none is stored by this update.
                    // That takes this path only when the ID field is empty, so the stored
                    // id_number becomes empty again.
                    command.CommandText = "Update [Client2] set id_number = @id_number, phone = @phone, work_place = @work_place, gender = @gender, category = @category where name = @name";
                    command.Parameters.AddWithValue("@id_number", this.txt_Client_ID.Text.ToUpper());
                    command.Parameters.AddWithValue("@phone", this.txt_Client_Phone.Text.ToUpper());
                    command.Parameters.AddWithValue("@work_place", this.txt_Client_WorkPlace.Text.ToUpper());
                    command.Parameters.AddWithValue("@gender", this.comboClientGender.Text.ToUpper());
                    command.Parameters.AddWithValue("@category", this.comboCategory.Text.ToUpper());
                    // The name is the key here, upper-cased as inserts store names.
                    command.Parameters.AddWithValue("@name", this.txt_Client_Name.Text.ToUpper());
                    command.ExecuteNonQuery();
                    this.con.Close();
                    this.Display_Clients();
                    this.Reseting();
                }
                catch (Exception)
                {
                    MessageBox.Show("Connection error..!\n1. Make sure your computer is connected\n2. Check on your server connection", "Error Message!");
                    this.con.Close();
                }
            }
        }

        /// <summary>
        /// Deletes from [Client] by the ID currently in the form. When no [Client] row has that ID,
        /// the record is deleted from [Client2] through clientDeleteAdultJunior, which matches on the
        /// name, as a [Client2] row with no ID is.
        /// </summary>
        public void clientDelete()
        {
            try
            {
                this.con.Open();
                SqlCommand command = this.con.CreateCommand();
                command.CommandType = CommandType.Text;
                command.CommandText = "Delete from [Client] where id_number = @id_number";
                // The ID is bound exactly as it appears in the field. Values loaded from the grid
                // or a search already match the stored, upper-cased text.
                command.Parameters.AddWithValue("@id_number", this.txt_Client_ID.Text);
                if (command.ExecuteNonQuery() == 0)
                {
                    // A [Client2] record that was given an ID is deleted there by its name.
                    this.con.Close();
                    this.clientDeleteAdultJunior();
                    // Returns so the refresh below does not run a second time;
                    // clientDeleteAdultJunior resets and reloads the form itself.
                    return;
                }
                this.con.Close();
                this.Reseting();
                this.btn_Save_Client.Text = "Save";
                this.Display_Clients();
                this.Reseting();
            }
            catch (Exception)
            {
                MessageBox.Show("Failed to Delete..!", "Error Message!");
                this.con.Close();
            }
        }

        /// <summary>
        /// Removes every [Client2] row whose name equals the name field, so records that share a
        /// name are all deleted. When no row matches, nothing is deleted and the form is still
        /// reset.
        /// </summary>
        public void clientDeleteAdultJunior()
        {
            try
            {
                this.con.Open();
                SqlCommand command = this.con.CreateCommand();
                command.CommandType = CommandType.Text;
                command.CommandText = "Delete from [Client2] where name = @name";
                // The name is bound without upper-casing and must match the stored, upper-cased
                // name, as it does when it was loaded from the grid.
                command.Parameters.AddWithValue("@name", this.txt_Client_Name.Text);
                command.ExecuteNonQuery();
                this.con.Close();
                this.Reseting();
                this.btn_Save_Client.Text = "Save";
                this.Display_Clients();
                this.Reseting();
            }
            catch (Exception)
            {
                MessageBox.Show("Failed to Delete..!", "Error Message!");
                this.con.Close();
            }
        }

        private void Clients_Load(object sender, EventArgs e)
        {
            this.con.CreateCommand().Connection = this.con;
            // The grid is loaded again when the form is shown, after the constructor has already
            // loaded it once.
            this.Display_Clients();
        }

        /// <summary>
        /// Fills one DataTable from both tables. The second Fill matches columns by name and adds
        /// its rows after the first, so 3 [Client] rows and 2 [Client2] rows give a 5-row grid with
        /// [Client] rows first.
        /// </summary>
        public void Display_Clients()
        {
            try
            {
                this.con.Open();
                SqlCommand command = this.con.CreateCommand();
                SqlCommand command2 = this.con.CreateCommand();
                command.CommandType = CommandType.Text;
                command2.CommandType = CommandType.Text;
                command.CommandText = "Select * from [Client]";
                command2.CommandText = "Select * from [Client2]";
                // These calls run the SELECTs and discard the results. The rows shown come from
                // the adapters' Fill calls below, which use the already-open connection.
                command.ExecuteNonQuery();
                command2.ExecuteNonQuery();
                DataTable table = new DataTable();
                SqlDataAdapter adapter = new SqlDataAdapter(command);
                SqlDataAdapter adapter2 = new SqlDataAdapter(command2);
                adapter.Fill(table);
                adapter2.Fill(table);
                this.dataClientTable.DataSource = table;
                this.con.Close();
            }
            catch (Exception)
            {
                // Any failure, such as the database file being unreachable, shows this message and
                // leaves the grid's previous contents.
                MessageBox.Show("Clients Dnot Exist...!", "CONTOSO LIBRARY MANAGEMENT SYSTEM");
                this.con.Close();
            }
        }

        private void dataClientTable_Click(object sender, EventArgs e)
        {
            // CurrentRow is null on an empty grid, and IsNewRow is the blank entry row. Both are
            // skipped so only real records load into the form.
            if (this.dataClientTable.CurrentRow != null && !this.dataClientTable.CurrentRow.IsNewRow && this.dataClientTable.CurrentRow.Index != -1)
            {
                this.txt_Client_Name.Text = this.dataClientTable.CurrentRow.Cells[0].Value.ToString();
                // A null id_number in the grid becomes empty text. The next save or delete then
                // treats the record as a [Client2] one matched by name.
                this.txt_Client_ID.Text = this.dataClientTable.CurrentRow.Cells[1].Value.ToString();
                this.txt_Client_Phone.Text = this.dataClientTable.CurrentRow.Cells[2].Value.ToString();
                this.txt_Client_WorkPlace.Text = this.dataClientTable.CurrentRow.Cells[3].Value.ToString();
                this.comboClientGender.Text = this.dataClientTable.CurrentRow.Cells[4].Value.ToString();
                this.comboCategory.Text = this.dataClientTable.CurrentRow.Cells[5].Value.ToString();
                this.btn_Save_Client.Text = "Edit";
                this.lbl_Message.Text = this.txt_Client_Name.Text + "'s information";
            }
        }

        private void dataClientTable_DoubleClick(object sender, EventArgs e)
        {
            // Two Yes answers are needed before the delete runs. The record deleted is the one in
            // the form fields, which the single click before this double-click has loaded: by its
            // ID from [Client], or, when the ID is empty, by its name from [Client2].
            if ((MessageBox.Show("Delete this record?", "Confirmation Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) && (MessageBox.Show("Are sure you want to delete this record?", "Confirmation Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes))
            {
                // An empty ID means the record can only be found by name, so it is deleted from
                // [Client2].
                if (this.txt_Client_ID.Text.Equals(""))
                {
                    this.clientDeleteAdultJunior();
                }
                else
                {
                    this.clientDelete();
                }
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Closes only this window.
            this.Close();
        }

        private void button3_Click(object sender, EventArgs e)
        {
            // Minimizes only this window.
            this.WindowState = FormWindowState.Minimized;
        }

        private void label1_Click(object sender, EventArgs e)
        {
        }

        private void refreshF5ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Clears the form and reloads the full list, just as the other refresh handlers do.
            this.Reseting();
        }

        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Clears the form and reloads the full list.
            this.Reseting();
        }

        /// <summary>
        /// Puts the form back in its blank state. The combo boxes show placeholder text, and the
        /// button reads "Save", so the next save inserts. Reloading the grid also undoes the
        /// single-client filter left by a search.
        /// </summary>
        public void Reseting()
        {
            this.txt_Client_ID.Clear();
            this.txt_Client_Name.Clear();
            this.txt_Client_Phone.Clear();
            this.txt_Client_WorkPlace.Clear();
            this.txt_Search_Client.Clear();
            this.comboClientGender.Text = "Select Gender";
            this.comboCategory.Text = "Select Category";
            this.btn_Save_Client.Text = "Save";
            this.lbl_Message.Text = "All Staff and Clents";
            this.Display_Clients();
        }

        /// <summary>
        /// Narrows the grid to the [Client] rows whose ID equals the search text. It is called only
        /// after clientSearch has found such a row.
        /// </summary>
        public void specificClient()
        {
            try
            {
                this.con.Open();
                SqlCommand command = this.con.CreateCommand();
                command.CommandType = CommandType.Text;
                command.CommandText = "Select * from [Client] where id_number = @id_number";
                // This binds the raw search text, as clientSearch does, so the grid shows the same
                // rows that search matched.
                command.Parameters.AddWithValue("@id_number", this.txt_Search_Client.Text);
                command.ExecuteNonQuery();
                DataTable table = new DataTable();
                SqlDataAdapter adapter = new SqlDataAdapter(command);
                adapter.Fill(table);
                this.dataClientTable.DataSource = table;
                this.con.Close();
            }
            catch (Exception)
            {
                // A failure here falls back to showing the [Client2] rows with the search text as
                // name.
                this.con.Close();
                this.specificClientAdultJunior();
            }
        }

        /// <summary>
        /// Narrows the grid to the [Client2] rows whose name equals the search text. A failure
        /// leaves the grid as it was and shows no message.
        /// </summary>
        public void specificClientAdultJunior()
        {
            try
            {
                this.con.Open();
                SqlCommand command = this.con.CreateCommand();
                command.CommandType = CommandType.Text;
                command.CommandText = "Select * from [Client2] where name = @name";
                command.Parameters.AddWithValue("@name", this.txt_Search_Client.Text);
                command.ExecuteNonQuery();
                DataTable table = new DataTable();
                SqlDataAdapter adapter = new SqlDataAdapter(command);
                adapter.Fill(table);
                this.dataClientTable.DataSource = table;
                this.con.Close();
            }
            catch (Exception)
            {
                this.con.Close();
            }
        }

        private void toolStripLabel1_Click(object sender, EventArgs e)
        {
            // Clears the form and reloads the full list.
            this.Reseting();
        }

        private void txt_Search_Client_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the search box runs the same search as the Search button.
            if (e.KeyCode == Keys.Return)
            {
                this.clientSearch();
            }
        }

        private void txt_Search_Client_TextChanged(object sender, EventArgs e)
        {
        }
    }
}
