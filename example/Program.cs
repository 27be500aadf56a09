// Does the host program's part: loads the CSV plug-in, sets its language file and imports.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Lorvator.Data;
using Lorvator.Data.Plugins;

namespace Lorvator.Plugins.CSV.Example
{
	/// <summary>
	/// Loads the CSV plug-in from the program's folder by reflection, gives it the English language
	/// file, then imports either the file named by the first argument or one the plug-in asks for.
	/// A null list means the import was cancelled; otherwise each participant prints as one
	/// tab-separated line.
	/// </summary>
	static class Program
	{
		/// <summary>
		/// The plug-in's import opens Windows Forms dialogs, which need a single-threaded
		/// apartment.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			Assembly assembly = Assembly.LoadFrom(Path.Combine(folder, "Lorvator.Plugins.CSV.dll"));
			Type type = assembly.GetTypes().First(t => typeof(ILorvatorDataPlugin).IsAssignableFrom(t));
			ILorvatorDataPlugin plugin = (ILorvatorDataPlugin)Activator.CreateInstance(type);
			plugin.Language = Path.Combine(folder, "English.csv");
			if (!plugin.CanImport)
				return;

			ParticipantList list = args.Length > 0 ? plugin.Import(args[0]) : plugin.Import();
			Console.WriteLine("Selected file: " + plugin.SelectedFile);
			if (list == null)
			{
				Console.WriteLine("The import was cancelled.");
				return;
			}
			foreach (Participant p in list.Participants)
			{
				Console.WriteLine("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}", p.ParticipantID, p.RemoteID, p.FirstName, p.LastName,
					p.Ability, p.PickChance, string.Join(", ", p.Properties.Select(kv => kv.Key + "=" + kv.Value)));
			}
		}
	}
}
