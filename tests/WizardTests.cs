/*
 * Drives the plug-in's import wizard as a user would, through Wizard's timer-run callbacks, and
 * checks the list it returns. Each wizard row stands for one file column; its second cell holds
 * the mapped field, set either through the drop-down editor, as ClickField and Map do, or written
 * straight in by SetFields.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lorvator.Data;
using Lorvator.Data.Plugins;
using Xunit;

namespace Lorvator.Plugins.CSV.Tests
{
	public class WizardTests
	{
		/// <summary>
		/// Four columns give four wizard rows; Email is not among the fields the editor first
		/// offers.
		/// </summary>
		const string People = "First,Last,Rid,Email\nAnna,Berg,5,anna@example.com\nBob,Carter,7,bob@example.com\n";

		/// <summary>Clicks the Field cell of the row, as a user does.</summary>
		static void ClickField(WizardPageCSV page, int row)
		{
			ListView list = page.listView1;
			// The point lies 10 pixels into the Field column and 2 pixels into the row, which
			// opens the editor over that cell.
			Wizard.Call(list, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, list.Columns[0].Width + 10, list.Items[row].Bounds.Y + 2, 0));
		}

		/// <summary>Chooses the field in the row's editor, then clicks elsewhere, which commits it.</summary>
		static void Map(WizardPageCSV page, int row, string field)
		{
			ClickField(page, row);
			page.comboBox1.Text = field;
			// Focus leaving the editor is what commits its text to the row.
			page.checkFirstRecord.Focus();
		}

		static void SetFields(WizardPageCSV page, params string[] fields)
		{
			for (int i = 0; i < fields.Length; i++)
				page.listView1.Items[i].SubItems[1].Text = fields[i];
		}

		static string[] Fields(WizardPageCSV page)
		{
			return page.listView1.Items.Cast<ListViewItem>().Select(item => item.SubItems[1].Text).ToArray();
		}

		static void ClickOK(WizardPageCSV page)
		{
			Wizard.Find<Button>(page, "buttonOK").PerformClick();
		}

		static string[] Lines(ParticipantList list)
		{
			// Single spaces join everything, so an empty last name shows as two spaces and no
			// properties leave a trailing space, as in "7 0 Anna  0 0 ".
			return list.Participants.Select(p => string.Join(" ", p.ParticipantID, p.RemoteID, p.FirstName, p.LastName, p.Ability,
				p.PickChance, string.Join(" ", p.Properties.Select(kv => kv.Key + "=" + kv.Value)))).ToArray();
		}

		[Fact]
		public void ImportsTheMappedColumnsWithAnAddedField()
		{
			ILorvatorDataPlugin plugin = Wizard.LoadPlugin();
			string file = Wizard.WriteCsv(People);
			ParticipantList list = Wizard.Import(plugin, file, page =>
			{
				// The add-field button opens a one-line input dialog; accepting Email adds it to
				// the editor's list.
				Wizard.WithDialog(() => Wizard.Find<Button>(page, "buttonAddField").PerformClick(), input =>
				{
					input.Controls.OfType<TextBox>().Single().Text = "Email";
					input.AcceptButton.PerformClick();
				});
				Assert.Contains("Email", page.comboBox1.Items.Cast<string>());
				Map(page, 0, "FirstName");
				Map(page, 1, "LastName");
				Map(page, 2, "RemoteID");
				Map(page, 3, "Email");
				ClickOK(page);
			});

			Assert.Equal(file, plugin.SelectedFile);
			// Without a ParticipantID column participants are numbered 1 and 2 in file order;
			// unmapped Ability and PickChance stay 0.
			Assert.Equal(new[] { "1 5 Anna Berg 0 0 Email=anna@example.com", "2 7 Bob Carter 0 0 Email=bob@example.com" }, Lines(list));
		}

		[Fact]
		public void ImportAsksForTheFileAndCancelGivesNull()
		{
			ILorvatorDataPlugin plugin = Wizard.LoadPlugin();
			string file = Wizard.WriteCsv(People);
			// Starts non-null, so the null checked below comes from Import once the file chooser
			// is closed.
			ParticipantList list = new ParticipantList();
			Wizard.WithDialog(() => list = plugin.Import(), chooser => chooser.Close());
			Assert.Null(list);
			Assert.Null(plugin.SelectedFile);

			int rows = 0;
			// Choosing the file in the chooser opens the wizard, which is read and closed without
			// OK.
			Wizard.WithDialog(() => list = plugin.Import(), chooser => Wizard.WithDialog(() => Wizard.ChooseFile(chooser, file), wizard =>
			{
				rows = ((WizardPageCSV)wizard).listView1.Items.Count;
				wizard.Close();
			}));
			File.Delete(file);
			Assert.Equal(4, rows);
			Assert.Equal(file, plugin.SelectedFile);
		}

		[Fact]
		public void OpensWithARowPerHeaderCellSplitOnTheFilesDelimiter()
		{
			ParticipantList list = Wizard.Import("Name;Ability;Team\nAnna;3;Red\n", page =>
			{
				// The header splits on semicolons, the file's delimiter, into one row per cell.
				Assert.Equal(new[] { "Name", "Ability", "Team" }, page.listView1.Items.Cast<ListViewItem>().Select(item => item.Text));
				Assert.Equal(new[] { "None", "None", "None" }, Fields(page));
				Assert.Equal(new[] { "None", "RemoteID", "ParticipantID", "FirstName", "LastName", "Ability", "PickChance" },
					page.comboBox1.Items.Cast<string>());
			});

			Assert.Null(list);
		}

		[Fact]
		public void FieldEditorCommitsKeepsFieldsUniqueAndRevertsOnEscape()
		{
			Wizard.Import(People, page =>
			{
				Map(page, 0, "FirstName");
				Map(page, 1, "FirstName");
				// Picking a field another row holds moves it there; row 0 falls back to None.
				Assert.Equal(new[] { "None", "FirstName", "None", "None" }, Fields(page));

				ClickField(page, 2);
				Assert.True(page.comboBox1.Visible);
				page.comboBox1.Text = "LastName";
				// Escape drops the typed text, so the row stays None even though focus then leaves
				// the editor.
				Wizard.Call(page.comboBox1, "OnKeyPress", new KeyPressEventArgs((char)Keys.Escape));
				page.checkFirstRecord.Focus();
				Assert.False(page.comboBox1.Visible);
				Assert.Equal("None", Fields(page)[2]);

				ClickField(page, 3);
				page.comboBox1.Text = "LastName";
				Wizard.Call(page.comboBox1, "OnKeyPress", new KeyPressEventArgs((char)Keys.Enter));
				Assert.False(page.comboBox1.Visible);
				page.checkFirstRecord.Focus();
				Assert.Equal("LastName", Fields(page)[3]);
			});
		}

		[Fact]
		public void ParticipantIdColumnTurnsNumberingOffAndNoneColumnsAreSkipped()
		{
			ParticipantList list = Wizard.Import("ID,Name,Skill,Chance,Note\n7,Anna,high,often,x\n3,Bob,4,9,y\n", page =>
			{
				SetFields(page, "ParticipantID", "First Name", "Ability", "PickChance");
				ClickOK(page);
			});

			// IDs come from the file, so numbering is off; Anna's non-numeric Skill and Chance
			// give 0, and Note is skipped.
			Assert.Equal(new[] { "7 0 Anna  0 0 ", "3 0 Bob  4 9 " }, Lines(list));
		}

		[Fact]
		public void FirstRowIsImportedWhenItHoldsNoNames()
		{
			ParticipantList list = Wizard.Import("Anna,Berg\nBob,Carter\n", page =>
			{
				// Unchecked, the first line is read as data, not as column names.
				page.checkFirstRecord.Checked = false;
				SetFields(page, "FirstName", "LastName");
				ClickOK(page);
			});

			Assert.Equal(new[] { "1 0 Anna Berg 0 0 ", "2 0 Bob Carter 0 0 " }, Lines(list));
		}

		/// <summary>
		/// Cases: a non-numeric ParticipantID, a repeated ParticipantID, a repeated RemoteID, a
		/// RemoteID of 70000, above the short range, and two added fields named Email and E mail.
		/// </summary>
		[Theory]
		[InlineData("ID\nx\n", "ParticipantID")]
		[InlineData("ID\n4\n4\n", "ParticipantID")]
		[InlineData("Rid\n5\n5\n", "RemoteID")]
		[InlineData("Rid\n70000\n", "RemoteID")]
		[InlineData("A,B\nx,y\n", "Email,E mail")]
		public void BadIdOrFailedImportShowsAMessageAndKeepsTheWizardOpen(string csv, string fields)
		{
			ParticipantList list = Wizard.Import(csv, page =>
			{
				SetFields(page, fields.Split(','));
				string caption = null;
				// The message box opens modally from the OK click, so a timer callback reads and
				// closes it.
				Wizard.WithDialog(() => ClickOK(page), box =>
				{
					caption = box.Text;
					box.Close();
				});
				Assert.Equal("Error", caption);
				Assert.Null(page.ParticipantList);
				// DialogResult None keeps the wizard open for a retry; Wizard.Import then closes
				// it, giving null.
				Assert.Equal(DialogResult.None, page.DialogResult);
				Assert.True(page.Visible);
			});

			Assert.Null(list);
		}

		[Fact]
		public void SavedTemplateIsListedAndAppliedAndNoneResets()
		{
			string name = "saved" + System.Guid.NewGuid().ToString("N");
			string map = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "templates", name + ".map");
			try
			{
				Wizard.Import(People, page =>
				{
					SetFields(page, "LastName", "FirstName", "None", "Email");
					Wizard.Call(page, "SaveMapFile", map);
					// After reloading, None is selected and the fields SetFields wrote are reset
					// to None.
					page.LoadCustomTemplates();
					ComboBox templates = Wizard.Find<ComboBox>(page, "comboBoxTemplates");
					Assert.Equal("None", templates.SelectedItem);
					Assert.Equal(new[] { "None", "None", "None", "None" }, Fields(page));

					templates.SelectedItem = name;
					Assert.Equal(new[] { "LastName", "FirstName", "None", "Email" }, Fields(page));
					Assert.Contains("Email", page.comboBox1.Items.Cast<string>());

					templates.SelectedItem = "None";
					Assert.Equal(new[] { "None", "None", "None", "None" }, Fields(page));
				});
			}
			finally
			{
				File.Delete(map);
			}
		}

		[Fact]
		public void ImportedTemplateIsCopiedListedAndSelected()
		{
			string name = "imported" + System.Guid.NewGuid().ToString("N");
			string source = Path.Combine(Path.GetTempPath(), name + ".map");
			string copy = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "templates", name + ".map");
			// Three Field elements for four columns: the empty one and the missing fourth both
			// become None.
			File.WriteAllText(source, "<ListWizard><Field>RemoteID</Field><Field></Field><Field>FirstName</Field></ListWizard>");
			try
			{
				Wizard.Import(People, page =>
				{
					// button1 opens a file chooser; the chosen template is copied into the
					// templates folder, listed under its name and applied.
					Wizard.WithDialog(() => Wizard.Find<Button>(page, "button1").PerformClick(), chooser => Wizard.ChooseFile(chooser, source));
					Assert.True(File.Exists(copy));
					Assert.Equal(name, Wizard.Find<ComboBox>(page, "comboBoxTemplates").SelectedItem);
					Assert.Equal(new[] { "RemoteID", "None", "FirstName", "None" }, Fields(page));
				});
			}
			finally
			{
				File.Delete(source);
				File.Delete(copy);
			}
		}
	}
}
