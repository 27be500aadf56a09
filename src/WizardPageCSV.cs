/*
 * Lets the user map each column of a delimited text file to a participant field, then imports the
 * file's records into a ParticipantList. Setting FileName picks a delimiter from the first two
 * records and fills the list view with one row per header column, so row i stands for column i of
 * every record. Clicking a row's second column floats comboBox1 over it, and leaving the combo
 * writes the choice back to that row. Mappings can be loaded from or saved to .map XML files in a
 * templates folder beside the assembly, matched to rows by position. The OK handler reads every
 * record and either fills ParticipantList, or sets it to null and keeps the dialog open.
 */
using System.Windows.Forms;
namespace Lorvator.Plugins.CSV
{    
	using System;
	using System.IO;
	using System.Globalization;
	using System.Diagnostics;
	using Lorvator.Data;
	using Lorvator.Languages;
	using Lorvator.Utility;
	using DataStreams.Csv;
	using System.Collections.Generic;

    public class WizardPageCSV : System.Windows.Forms.Form
    {
        #region Variables
        System.Windows.Forms.Panel panel1;
        System.Windows.Forms.Label Description;
        System.Windows.Forms.Label Title;
        System.Windows.Forms.PictureBox pictureBox1;
        System.Windows.Forms.Button buttonAddField;        
        /// <summary>
        /// Starts as the first character of the culture's list separator and is replaced by
        /// GetDelimiter; both the header load and the import read with it.
        /// </summary>
        private char delimiter = CultureInfo.CurrentCulture.TextInfo.ListSeparator[0];

        /// <summary>
        /// Floating editor for the mapping column; it is shown over whichever row lvItem refers to
        /// and hidden again when editing ends.
        /// </summary>
        public System.Windows.Forms.ComboBox comboBox1;
        public System.Windows.Forms.CheckBox checkFirstRecord;
        public System.Windows.Forms.ListView listView1;
		/// <summary>
		/// Rebuilt on each OK click from rows whose mapping is empty or reads as none, holding
		/// their row indexes.
		/// </summary>
		public List<int> FieldsToSkip;
        /// <summary>
        /// Recognised field names. Their positions are the case labels of the import switch, so the
        /// order here must match that switch.
        /// </summary>
        List<string> predefs;
        /// <summary>
        /// Row currently being edited through comboBox1, or null when no row is being edited.
        /// </summary>
        System.Windows.Forms.ListViewItem lvItem;
		/// <summary>
		/// Row index of the column mapped to a remote ID after the last OK click, or -1.
		/// </summary>
		public int RemoteColumn = -1;
        private string fileName;
        private ParticipantList participantList;
        private ReadCsv csvLang;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxTemplates;
        private System.Windows.Forms.Button buttonSaveTemplate;
        private System.Windows.Forms.Button button1;

		private System.ComponentModel.Container components = null;

        #endregion

        #region Constructor

        /// <summary>
        /// csvLang supplies the localized message and label texts. Its GetStringID(149) text is the
        /// none label that comboBox1_Leave writes into rows.
        /// </summary>
        public WizardPageCSV(ReadCsv pcsvLang)
        {
            //
            // Required for Windows Form Designer support.
            //
            InitializeComponent();
            csvLang = pcsvLang;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Null until OK succeeds and after any failed import. It is an empty list when the file
        /// does not exist.
        /// </summary>
        public ParticipantList ParticipantList
        {
            get { return participantList; }
        }

        public string FileName
        {
            // The delimiter must be detected before the header is read, because LoadCSVHeader
            // splits the first line with it.
            set
            {
                fileName = value;
                GetDelimiter();
                LoadCSVHeader();
            }
        }
        #endregion

        #region Button Click
        /// <summary>
        /// The OK button has DialogResult.OK, so the form closes after this handler unless the
        /// handler sets DialogResult to None. Every failure path does that, so the user can fix the
        /// mappings and retry.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // True unless some row is mapped to ParticipantID; in that case the IDs come from the
            // file instead of a counter.
            bool GenerateParticipantID = true;
			try
			{
				// A fresh list each click, so duplicate checks below compare only against records
				// read in this attempt.
				participantList = new ParticipantList();
				FieldsToSkip = new List<int>();
				RemoteColumn = -1;

                //this array represents standard header tag names
                predefs = new List<string>();
                predefs.Add("ParticipantID");
                predefs.Add("RemoteID");
                predefs.Add("FirstName");
                predefs.Add("LastName");
                predefs.Add("Ability");
                predefs.Add("PickChance");

                foreach (System.Windows.Forms.ListViewItem item  in listView1.Items)
                {
                    // Both spellings count as a remote ID column, but the import switch below
                    // matches only "RemoteID" after spaces are removed. RemoteColumn keeps the
                    // last matching row, or -1 when no row matches.
                    if ((item.SubItems[1].Text == "RemoteID") || (item.SubItems[1].Text == "Remote ID"))
                    {
                        RemoteColumn = item.Index;
                    }
                    else if (item.SubItems[1].Text.Length == 0 || item.SubItems[1].Text.ToUpper() == "<NONE>" || item.SubItems[1].Text.ToUpper() == "NONE" || item.SubItems[1].Text == csvLang.GetStringID(149))//StringID.CSV_UI_None
                        FieldsToSkip.Add(item.Index);
                    else if (item.SubItems[1].Text == "ParticipantID")
                    {
                        GenerateParticipantID = false;
                    }
                }

                // Counter for generated IDs: a file with three records gets "1", "2" and "3".
                int pid = 1;
                if (File.Exists(fileName))
                {
                    using (CsvReader reader = new CsvReader(fileName))
                    {
                        reader.Settings.Delimiter = delimiter;
                        // The header line is read past only when the box is checked. Otherwise it
                        // is imported as a data record, while the rows still come from it.
                        if (checkFirstRecord.Checked)
                            reader.ReadHeaders();
                        while (reader.ReadRecord())
                        {
                            Participant p = new Participant();
                            // reader[i] relies on row i of the list view matching column i of the
                            // record, as LoadCSVHeader built it.
                            for (int i = 0; i < listView1.Items.Count; i++)
                            {
                                bool skip = false;
                                ListViewItem item = listView1.Items[i];
                                // While a row is being edited, any other row that already holds
                                // the combo's text is left out, so the pending choice is not
                                // imported twice.
                                if (item.SubItems[1].Text.CompareTo(comboBox1.Text) == 0 && !ReferenceEquals(item, lvItem) && lvItem != null) skip = true;

                                if (FieldsToSkip.Contains(i)) skip = true;

                                if (item.SubItems[1].Text == csvLang.GetStringID(149))//StringID.CSV_UI_None
                                    skip = true;

                                bool stop = false;
                                // ID validation runs even for a row marked skip above. A bad or
                                // repeated value still aborts the whole import.
                                if (item.SubItems[1].Text == "ParticipantID")
                                {
                                    // An empty ParticipantID cell is not an error; the field is
                                    // just not set. With no counter in use, that participant is
                                    // added without an ID.
                                    string val = reader[i];
                                    if (!string.IsNullOrEmpty(val))
                                    {
                                        ulong n = 0;
                                        if (!ulong.TryParse(val, out n))
                                        {
                                            stop = true;
                                            if (ReadCsv.IsEnglish)
                                                MessageBox.Show("ParticipantID must be a numeric value! value: " + val, "Error");
                                            else
                                                MessageBox.Show(csvLang[Lorvator.Languages.Strings.Error.PidMustBeNumeric] + " ID = " + val, csvLang[Lorvator.Languages.Strings.Error.Title]);
                                        }
                                        else if (participantList.FindParticipant(val) != null)
                                        {
                                            stop = true;
                                            MessageBox.Show(csvLang.GetStringID(858) + " ID = " + val, csvLang[Lorvator.Languages.Strings.Error.Title]);
                                        }
                                    }
                                    else
                                    {
                                        skip = true;
                                    }
                                }
                                if (!stop && item.SubItems[1].Text == "RemoteID")
                                {
                                    string val = reader[i];
                                    if (!string.IsNullOrEmpty(val))
                                    {
                                        ulong n = 0;
                                        // A remote ID must fit the short that the import stores below.
                                        if (!ulong.TryParse(val, out n) || n > (ulong)short.MaxValue)
                                            stop = true;
                                        else if (participantList.FindParticipantByRemoteID((int)n) != null)
                                            stop = true;
                                        if (stop)
                                            MessageBox.Show(csvLang[Lorvator.Languages.Strings.Request.Rid] + ": ID = " + val, csvLang[Lorvator.Languages.Strings.Error.Title]);
                                    }
                                }
                                // Aborting drops everything read so far: ParticipantList becomes
                                // null and the dialog stays open.
                                if (stop)
                                {
                                    reader.Close();
                                    participantList = null;
                                    this.DialogResult = DialogResult.None;
                                    return;
                                }

                                if (!skip)
                                {
                                    // Spaces are removed before matching, so "First Name" matches
                                    // FirstName and custom names are stored without spaces.
                                    string attrname = item.SubItems[1].Text;
                                    attrname = attrname.Replace(" ", "");
                                    if (predefs.Contains(attrname))
                                    {
                                        switch(predefs.IndexOf(attrname))
                                        {
                                            //predefined header tag names
                                            case 0: //ParticipantID
                                                    p.ParticipantID = reader[i];
                                                break;
                                            // The remote ID was range-checked above, but a value
                                            // that does not parse as a short leaves RemoteID
                                            // unassigned rather than failing.
                                            case 1: //RemoteID
                                                    short remid = 0;
                                                    if (!short.TryParse(reader[i], out remid))
                                                        break;
                                                    p.RemoteID = remid;
                                                break;
                                            case 2: //FirstName
                                                    p.FirstName = reader[i];
                                                break;
                                            case 3: //LastName
                                                    p.LastName = reader[i];
                                                break;
                                            // A non-numeric or negative Ability cell fails uint
                                            // parsing and leaves Ability unassigned.
                                            case 4: //Ability
                                                    uint abi = 0;
                                                    if (!uint.TryParse(reader[i], out abi))
                                                        break;
                                                    p.Ability = abi;
                                                break;
                                            // A value that is not an int leaves PickChance
                                            // unassigned; the local 1 is only the TryParse seed.
                                            case 5: //PickChance
                                                    int pickchance = 1;
                                                    if (!int.TryParse(reader[i], out pickchance))
                                                        break;
                                                    p.PickChance = pickchance;
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        //non-predefined header tag names
                                        p.Properties.Add(attrname, reader[i]);
                                    }
                                }
                            }
                            // Runs after all columns, so a generated ID replaces nothing, since
                            // this branch only applies when no row maps to ParticipantID.
                            if (GenerateParticipantID)
                            {
                                p.ParticipantID = pid.ToString();
                                pid++;
                            }

                            participantList.Participants.Add(p);            
                        }
                        reader.Close();
                    }
                }

			}
			catch(Exception ex)
			{
                // Any other failure abandons the import like a bad ID: the message is shown and the
                // dialog stays open.
                Trace.WriteLine(ex.ToString());
                participantList = null;
                this.DialogResult = DialogResult.None;
                MessageBox.Show(ex.Message, csvLang[Lorvator.Languages.Strings.Error.Title]);
			}
			
        }

        #endregion

        #region CSV HeaderLoad

        /// <summary>
        /// Rebuilds the rows from the first line of the file: each header becomes a row whose
        /// mapping subitem starts empty. Any error is traced and shown as the full exception text.
        /// </summary>
        private void LoadCSVHeader()
        {
            try
            {
                listView1.Items.Clear();
                if (File.Exists(fileName))
                {
                    using (CsvReader reader = new CsvReader(fileName))
                    {
                        reader.Settings.Delimiter = delimiter;
                        reader.ReadHeaders();
                        for (int i = 0; i < reader.Headers.Length; i++)
                        {
                            System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(reader.Headers[i]);
                            item.SubItems.Add("");
                            listView1.Items.Add(item);
                        }
                        reader.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Tries the culture's list separator, then comma, then semicolon, and keeps the one giving
        /// the most columns that agree across the first two records. Because the comparison is
        /// strict, a tie keeps the earlier candidate. Example: "a,b,c" then "1,2,3" gives 3 for
        /// comma and 1 for semicolon, so comma wins. If every candidate scores 0, the delimiter
        /// keeps its previous value.
        /// </summary>
        private void GetDelimiter()
        {
            char[] testchars = new char[] { CultureInfo.CurrentCulture.TextInfo.ListSeparator[0], ',', ';' };
            int numberOfFields = 0;
            foreach (char tryDelimiter in testchars)
            {
                // A new reader per candidate, so each test starts again at the first record.
                using (CsvReader reader = new CsvReader(fileName))
                {
                    int testnum = this.CheckNumberOfFieldsMatch(reader, tryDelimiter);
                    if (testnum > numberOfFields)
                    {
                        delimiter = tryDelimiter;
                        numberOfFields = testnum;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the column count when the first two records split into equally many fields with
        /// testDelimiter, else 0. Example: "x;y" then "1;2;3" gives 2 and 3, which returns 0.
        /// </summary>
        private int CheckNumberOfFieldsMatch(CsvReader reader, char testDelimiter)
        {
            reader.Settings.Delimiter = testDelimiter;
            reader.ReadRecord();
            int count1 = reader.ColumnCount;
            reader.ReadRecord();
            int count2 = reader.ColumnCount;
            if (count1 == count2)
            {
                return count1;
            }
            return 0;
        }


        #endregion

        #region Combo box events
        /// <summary>
        /// Commits the edit: the edited row takes the combo text, and any other row with that same
        /// text is reset to the none label. This keeps each field mapped from at most one row.
        /// Example: if row A holds FirstName and row B is set to FirstName, row A becomes none.
        /// </summary>
        private void comboBox1_Leave(object sender, System.EventArgs e)
        {
            if (lvItem == null) return;
            lvItem.SubItems[1].Text = comboBox1.Text;            
            for (int i = 0; i < listView1.Items.Count; i++)
            {
                ListViewItem item = listView1.Items[i];
                if (item.SubItems[1].Text.CompareTo(comboBox1.Text) ==0 && !ReferenceEquals(item, lvItem))
                    item.SubItems[1].Text = csvLang.GetStringID(149);//StringID.CSV_UI_None
            }
            comboBox1.Visible = false;
        }

        private void comboBox1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
               // Hiding the combo and focusing the list raise Leave. With lvItem null at that
               // moment, Leave returns early and the row keeps its old mapping.
               case (char)Keys.Escape:
                    { //the user selected not to change, so revert
                        ListViewItem temp = lvItem;
                        lvItem = null;
                        comboBox1.Visible = false;
                        listView1.Focus();
                        lvItem = temp;
                    }
                    break;
                // Hiding the combo raises Leave while lvItem is still set, which commits the
                // chosen text.
                case (char)Keys.Enter:
                    comboBox1.Visible = false;
                    break;
            }

        }
        #endregion

        #region Mouse Events
        /// <summary>
        /// Hiding the combo here raises its Leave, which commits any pending edit before a new row
        /// is picked on MouseUp.
        /// </summary>
        private void listView1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            comboBox1.Visible = false;            
        }

        /// <summary>
        /// Places comboBox1 over the mapping cell of the clicked row. Clicks on the first column or
        /// below the last row only hide it.
        /// </summary>
        private void listView1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            lvItem = listView1.GetItemAt(e.X, e.Y);
            if (lvItem == null || e.X < listView1.Columns[0].Width)
            {
                comboBox1.Visible = false;
                return;
            }
            // The row bounds start at the list's own left edge, which goes negative when the list
            // is scrolled sideways. The width and X are then trimmed to the visible part of the
            // second column.
            System.Drawing.Rectangle rect = lvItem.Bounds;

           
            if (rect.Left + listView1.Columns[1].Width < 0)              
                return;

            // Example without scrolling: first column 120 wide, second 150, list 300 wide. This
            // gives width 150 at X 122, before the list's own offset is added.
            if (rect.Left < 0)
            {
                if ((rect.Left + listView1.Columns[1].Width) > listView1.Width)
                {
                    rect.Width = listView1.Width;
                    rect.X = listView1.Columns[0].Width;
                }
                else
                {
                    rect.Width = listView1.Columns[1].Width + rect.Left;
                    rect.X = (listView1.Columns[0].Width + 2);
                }
            }
            else
            {
                if (listView1.Columns[1].Width > listView1.Width)                
                    rect.Width = listView1.Width;        
                else
                {
                    rect.Width = (listView1.Columns[1].Width);
                    rect.X = (listView1.Columns[0].Width + 2);
                }
            }
            // The combo is a child of the form, not the list, so the list's position within the
            // form is added to both coordinates.
            rect.Y = rect.Y + listView1.Bounds.Y;            
            rect.X = rect.X + listView1.Bounds.X;            
            comboBox1.Bounds = rect;
            // The combo opens showing the row's current mapping, and Leave writes it back
            // unchanged if nothing is picked.
            comboBox1.Text = lvItem.SubItems[1].Text;
            comboBox1.Visible = true;
            comboBox1.BringToFront();
            comboBox1.Focus();
            comboBox1.DroppedDown = true;
        }  
        #endregion

        #region Button Add Field

        /// <summary>
        /// Adds the typed name as a new mapping choice for this session. Any result other than
        /// Cancel adds frm.Input.
        /// </summary>
        private void buttonAddField_Click(object sender, System.EventArgs e)
        {
            using (InputForm frm = new InputForm())
            {
                frm.Description = "Please enter the name of your custom field";
                if (frm.ShowDialog() == DialogResult.Cancel)
                    return;
                comboBox1.Items.Add(frm.Input);
            }
        }
        #endregion

        #region Lise View Events

        /// <summary>
        /// Losing mouse capture ends any open edit; hiding the combo raises Leave, which commits
        /// it.
        /// </summary>
        private void listView1_MouseCaptureChanged(object sender, System.EventArgs e)
        {
            if (comboBox1.Visible == true)
                comboBox1.Visible = false;
        }

        public void AddField(string field)
        {
            comboBox1.Items.Add(field);
        }
        #endregion
        #region Template Section
        /// <summary>
        /// Filling the template list selects "None", which also loads the default field choices.
        /// </summary>
        private void WizardPageCSV_Load(object sender, EventArgs e)
        {
            this.LoadCustomTemplates();
        }

        private string AssemblyDirectory
        {
            get
            {
                return Lorvator.Utility.Helpers.GetAssemblyDirectory(this);
            }
        }

        /// <summary>
        /// Lists "None" plus the base name of each file ending in .map, in any case, in the
        /// templates folder. After Clear the selection is gone, so setting index 0 raises
        /// SelectedIndexChanged. That resets all rows to "None". If the folder cannot be read, the
        /// error is only traced and nothing is selected.
        /// </summary>
        public void LoadCustomTemplates()
        {
            this.comboBoxTemplates.Items.Clear();
            this.comboBoxTemplates.Items.Add("None");
            string strpath = AssemblyDirectory;            
            try
            {
                string[] templateNames = Directory.GetFiles(strpath + @"\templates\");
                for (int i = 0; i < templateNames.Length; i++) 
                {
                    if (templateNames[i].ToUpper().EndsWith(".MAP"))
                    {
                        this.comboBoxTemplates.Items.Add(Path.GetFileNameWithoutExtension(templateNames[i]));
                    }
                }
                this.comboBoxTemplates.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Resets the choices to "None", "RemoteID" and the text of each child of AllFields.xml's
        /// root, with spaces removed.
        /// </summary>
        public void LoadAllFieldsTemplate()
        {
            this.comboBox1.Items.Clear();
            this.AddField("None");
            this.AddField("RemoteID");
            try
            {
                string strPath = AssemblyDirectory;
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // With no resolver, the loader fetches no external DTDs or entities.
                doc.XmlResolver = null;
                doc.Load(strPath + @"\templates\" + "AllFields.xml");
                foreach (System.Xml.XmlNode node in doc.DocumentElement.ChildNodes)
                {	
                   this.AddField(node.InnerText.Replace(" ", ""));
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                MessageBox.Show(ex.Message, "Lorvator ActionPoint");
            }
        }

        /// <summary>
        /// Child node i of the map file sets the mapping of row i: an empty node gives "None",
        /// otherwise its text with spaces removed. Every non-empty node is also added as a choice,
        /// with spaces kept. Example: nodes "First Name", "" and "Ability" with two rows give row 0
        /// FirstName and row 1 None; Ability becomes a choice only. Rows past the last node keep
        /// their mapping. Any error returns false after the choices were already cleared.
        /// </summary>
        private bool LoadMapTemplate(string TemplateName)
        {
            try
            {
                comboBox1.Items.Clear();
                comboBox1.Items.Add("None");
                comboBox1.Items.Add("RemoteID");
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.XmlResolver = null;
                string strPath = AssemblyDirectory;
                doc.Load(strPath + @"\templates\" + TemplateName + ".map");
                int i = 0;
                foreach (System.Xml.XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    if (node.InnerText != string.Empty)
                    {
                        this.comboBox1.Items.Add(node.InnerText);
                    }
                    if (i < listView1.Items.Count)
                    {
                        if (node.InnerText == string.Empty)
                            listView1.Items[i].SubItems[1].Text = "None";
                        else
                            listView1.Items[i].SubItems[1].Text = node.InnerText.Replace(" ", ""); 
                    }
                    i++;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// "None" clears every row's mapping and restores the default choices; any other name
        /// applies that template file.
        /// </summary>
        private void comboBoxTemplates_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxTemplates.SelectedItem.ToString() != "None")
            {
                if (!this.LoadMapTemplate(comboBoxTemplates.SelectedItem.ToString()))
                    MessageBox.Show("The template could not be loaded.", "Lorvator ActionPoint");
            }
            else
            {
                this.LoadAllFieldsTemplate();
                foreach (ListViewItem item in this.listView1.Items)
                {
                    item.SubItems[1].Text = "None";
                }
            }
        }


        /// <summary>
        /// The dialog opens in the templates folder but accepts any path. Only files saved there
        /// show up in the template list.
        /// </summary>
        private void buttonSaveTemplate_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog saveDialog = new SaveFileDialog())
            {
                string path = Path.Combine(AssemblyDirectory, "templates");
                saveDialog.InitialDirectory = path;
                saveDialog.Filter ="Actionpoint CSV Template (*.MAP)|*.MAP||";
                if(DialogResult.OK == saveDialog.ShowDialog())
                {
                    SaveMapFile(saveDialog.FileName);
                }
            }
        }
        // Save MAP file
        protected void SaveMapFile(string mapFileName)
        {
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                System.Xml.XmlElement xe = doc.CreateElement("ListWizard");
                doc.AppendChild(xe);
                foreach (System.Windows.Forms.ListViewItem item in this.listView1.Items)
                {
                    System.Xml.XmlElement fe = doc.CreateElement("Field");
                    fe.InnerText = item.SubItems[1].Text;
                    xe.AppendChild(fe);
                }
                doc.Save(mapFileName);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                MessageBox.Show(ex.Message, "Lorvator ActionPoint");
            }
        }
        #endregion

        /// <summary>
        /// Copies the chosen map file into the templates folder under the same name, then selects
        /// it. That selection raises SelectedIndexChanged and applies it. File.Copy throws if a
        /// file of that name is already there, so that case ends in the error message.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog diag = new OpenFileDialog())
            {
                diag.Title = "Select a CSV Mapping File";
                diag.Filter = "CSV Mapping Files (*.MAP)|*.MAP||";
                if (DialogResult.OK == diag.ShowDialog())
                {
                    string path = AssemblyDirectory;
                    path = Path.Combine(path, "templates");
                    path = Path.Combine(path, Path.GetFileName(diag.FileName));
                    try
                    {
                        File.Copy(diag.FileName, path);
                        // Reloading first selects "None", which resets the rows; selecting the
                        // copied name then applies the new template over them.
                        this.LoadCustomTemplates();
                        this.comboBoxTemplates.SelectedItem = Path.GetFileNameWithoutExtension(diag.FileName);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.ToString());
                        MessageBox.Show("An error occurred copying the Mapping file to the template folder. Please make sure you have write permission.", "Lorvator ActionPoint");
                    }
                }
            }
        }
        #region  dispose
        /// <summary>
        /// Releases the designer container along with the form's own resources.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
		#endregion
		/// <summary>
		/// Builds and lays out the controls from the form's resources. It gives OK its
		/// DialogResult, checks the header box by default and hooks up every handler used above.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardPageCSV));
			this.panel1 = new System.Windows.Forms.Panel();
			this.Description = new System.Windows.Forms.Label();
			this.Title = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.buttonAddField = new System.Windows.Forms.Button();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.checkFirstRecord = new System.Windows.Forms.CheckBox();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.buttonOK = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.comboBoxTemplates = new System.Windows.Forms.ComboBox();
			this.buttonSaveTemplate = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.Controls.Add(this.Description);
			this.panel1.Controls.Add(this.Title);
			this.panel1.Controls.Add(this.pictureBox1);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// Description
			// 
			resources.ApplyResources(this.Description, "Description");
			this.Description.Name = "Description";
			// 
			// Title
			// 
			resources.ApplyResources(this.Title, "Title");
			this.Title.Name = "Title";
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// buttonAddField
			// 
			resources.ApplyResources(this.buttonAddField, "buttonAddField");
			this.buttonAddField.Name = "buttonAddField";
			this.buttonAddField.UseVisualStyleBackColor = true;
			this.buttonAddField.Click += new System.EventHandler(this.buttonAddField_Click);
			// 
			// comboBox1
			// 
			this.comboBox1.FormattingEnabled = true;
			resources.ApplyResources(this.comboBox1, "comboBox1");
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Leave += new System.EventHandler(this.comboBox1_Leave);
			this.comboBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBox1_KeyPress);
			// 
			// checkFirstRecord
			// 
			resources.ApplyResources(this.checkFirstRecord, "checkFirstRecord");
			this.checkFirstRecord.Checked = true;
			this.checkFirstRecord.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkFirstRecord.Name = "checkFirstRecord";
			this.checkFirstRecord.UseVisualStyleBackColor = true;
			// 
			// listView1
			// 
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
			this.listView1.FullRowSelect = true;
			this.listView1.GridLines = true;
			this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			resources.ApplyResources(this.listView1, "listView1");
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.MouseCaptureChanged += new System.EventHandler(this.listView1_MouseCaptureChanged);
			this.listView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseUp);
			this.listView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseDown);
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// columnHeader2
			// 
			resources.ApplyResources(this.columnHeader2, "columnHeader2");
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.button1);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.comboBoxTemplates);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// comboBoxTemplates
			// 
			this.comboBoxTemplates.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxTemplates, "comboBoxTemplates");
			this.comboBoxTemplates.Name = "comboBoxTemplates";
			this.comboBoxTemplates.SelectedIndexChanged += new System.EventHandler(this.comboBoxTemplates_SelectedIndexChanged);
			// 
			// buttonSaveTemplate
			// 
			resources.ApplyResources(this.buttonSaveTemplate, "buttonSaveTemplate");
			this.buttonSaveTemplate.Name = "buttonSaveTemplate";
			this.buttonSaveTemplate.UseVisualStyleBackColor = true;
			this.buttonSaveTemplate.Click += new System.EventHandler(this.buttonSaveTemplate_Click);
			// 
			// button1
			// 
			resources.ApplyResources(this.button1, "button1");
			this.button1.Name = "button1";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonSaveTemplate);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.buttonAddField);
			this.Controls.Add(this.comboBox1);
			this.Controls.Add(this.checkFirstRecord);
			this.Controls.Add(this.listView1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "WizardPageCSV";
			this.Load += new System.EventHandler(this.WizardPageCSV_Load);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
