using System;
using System.Windows.Forms;
using Lorvator.Data;
using Lorvator.Data.Plugins;
using Lorvator.Languages;


namespace Lorvator.Plugins.CSV
{
	internal class CSVPlugin : ILorvatorDataPlugin
	{
		private ReadCsv csvLang;
		private	string		selectedFilename;
		WizardPageCSV		pageCSV;

		/// <summary>
		/// Default constructor
		/// </summary>
		public CSVPlugin()
		{

		}

		/// <summary>
		/// csvLang stays null until this is set, so it must be set before Import or
		/// LoadAllFieldsTemplate.
		/// </summary>
		public string Language
		{
			set
			{
					csvLang = new ReadCsv();
					csvLang.ReadFile( value);
				pageCSV = new WizardPageCSV(csvLang);
			}
		}

		public string Name
		{
			get
			{
				return("CSV");
			}
		}
		public string Text
		{
			get
			{
				return(Name);
			}
		}

		public override string ToString()
		{
			return(Name);
		}

		/// <summary>
		/// This method will allow a user to select a CSV to import
		/// and then imports it.
		/// </summary>
		public ParticipantList Import()
		{
			OpenFileDialog	fileDlg = new OpenFileDialog();
			fileDlg.Filter = "CSV/TXT Files (*.CSV;*.TXT)|*.CSV;*.TXT||";

			if(DialogResult.Cancel == fileDlg.ShowDialog())
			{
				return(null);
			}
			return(Import(fileDlg.FileName));
		}

		/// <summary>
		/// This method shows the import wizard for the given file
		/// and returns the imported participants.
		/// </summary>
		public ParticipantList Import(string filename)
		{
			// Disposes and replaces the page built in the Language setter or by the last import,
			// so each import starts with a new wizard.
			pageCSV.Dispose();
			pageCSV = new WizardPageCSV(csvLang);
			LoadAllFieldsTemplate();
			pageCSV.FileName = filename;
			// Recorded even if the wizard is then cancelled.
			selectedFilename			= filename;
			// ShowDialog is modal, so ParticipantList is read only after the wizard closes,
			// however it was closed.
			pageCSV.ShowDialog();
			return(pageCSV.ParticipantList);
		}

		public void Export(ParticipantList results)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Export(ParticipantList results, string filename)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Both Export overloads throw, so hosts must check this first.
		/// </summary>
		public bool CanExport
		{
			get
			{
				return(false);
			}
		}

		public bool CanImport
		{
			get
			{
				return(true);
			}
		}

		public string SelectedFile
		{
			get
			{
				return(selectedFilename);
			}
		}

		/// <summary>
		/// Needs pageCSV and csvLang to exist already.
		/// </summary>
		public void LoadAllFieldsTemplate()
		{
			pageCSV.comboBox1.Items.Clear();		
			pageCSV.AddField(csvLang.GetStringID(149));
			pageCSV.AddField(csvLang.GetStringID(433));
			pageCSV.AddField(csvLang.GetStringID(170));
			pageCSV.AddField(csvLang.GetStringID(108));
			pageCSV.AddField(csvLang.GetStringID(132));
			pageCSV.AddField(csvLang.GetStringID(19));
			pageCSV.AddField(csvLang.GetStringID(20));
			pageCSV.AddField(csvLang.GetStringID(59));
			pageCSV.AddField(csvLang.GetStringID(247));
			pageCSV.AddField(csvLang.GetStringID(286));
			pageCSV.AddField(csvLang.GetStringID(70));
			pageCSV.AddField(csvLang.GetStringID(173));
			pageCSV.AddField(csvLang.GetStringID(142));
			pageCSV.AddField(csvLang.GetStringID(104));
			pageCSV.AddField(csvLang.GetStringID(61));
			pageCSV.AddField(csvLang.GetStringID(260));
			pageCSV.AddField(csvLang.GetStringID(87));
			pageCSV.AddField(csvLang.GetStringID(79));
			pageCSV.AddField(csvLang.GetStringID(277));


		}
	}
}
