using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Lorvator.Data;
using Lorvator.Data.Plugins;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lorvator.Plugins.CSV.Tests
{
	/// <summary>Drives the plug-in as the host joins it, and its modal dialogs from a timer.</summary>
	static class Wizard
	{
		static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

		/// <summary>Found through ILorvatorDataPlugin and created by reflection, as a host does.</summary>
		public static ILorvatorDataPlugin LoadPlugin()
		{
			Assembly assembly = Assembly.LoadFrom(Path.Combine(Folder, "Lorvator.Plugins.CSV.dll"));
			Type type = assembly.GetTypes().Single(t => typeof(ILorvatorDataPlugin).IsAssignableFrom(t));
			ILorvatorDataPlugin plugin = (ILorvatorDataPlugin)Activator.CreateInstance(type);
			plugin.Language = Path.Combine(Folder, "English.csv");
			return plugin;
		}

		public static string WriteCsv(string text)
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
			File.WriteAllText(file, text);
			return file;
		}

		/// <summary>Imports the CSV text with the open wizard handed to drive, then closed if still open.</summary>
		public static ParticipantList Import(string csv, Action<WizardPageCSV> drive)
		{
			return Import(LoadPlugin(), WriteCsv(csv), drive);
		}

		public static ParticipantList Import(ILorvatorDataPlugin plugin, string file, Action<WizardPageCSV> drive)
		{
			ExceptionDispatchInfo failure = null;
			OnNextTick(() =>
			{
				WizardPageCSV page = Application.OpenForms.OfType<WizardPageCSV>().Single();
				try
				{
					drive(page);
				}
				catch (Exception e)
				{
					failure = ExceptionDispatchInfo.Capture(e);
				}
				if (page.Visible)
					page.Close();
			});
			// A dialog still open after three seconds was not expected: closing it lets the test fail, not hang.
			Timer watchdog = new Timer();
			watchdog.Interval = 3000;
			watchdog.Tick += (sender, e) =>
			{
				Form newest = Application.OpenForms[Application.OpenForms.Count - 1];
				if (!(newest is WizardPageCSV))
					newest.Close();
			};
			watchdog.Start();
			ParticipantList list = plugin.Import(file);
			watchdog.Dispose();
			File.Delete(file);
			failure?.Throw();
			return list;
		}

		/// <summary>Runs action, which opens a modal dialog; dialog is handed the newest open form.</summary>
		public static void WithDialog(Action action, Action<Form> dialog)
		{
			OnNextTick(() => dialog(Application.OpenForms[Application.OpenForms.Count - 1]));
			action();
		}

		static void OnNextTick(Action action)
		{
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += (sender, e) =>
			{
				timer.Dispose();
				action();
			};
			timer.Start();
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}

		/// <summary>Types the file's path into an open file chooser and opens it.</summary>
		public static void ChooseFile(Form chooser, string file)
		{
			Control[] controls = All(chooser).ToArray();
			controls.First(c => c.GetType() == typeof(ComboBox) && c.Text == "").Text = file;
			((Button)controls.Single(c => c is Button && c.Text == "Open")).PerformClick();
		}

		static IEnumerable<Control> All(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control grandchild in All(child))
					yield return grandchild;
			}
		}

		/// <summary>Calls a protected or private method, as a user's action or a file chooser would.</summary>
		public static void Call(object target, string method, params object[] args)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null);
				if (info != null)
				{
					info.Invoke(target, args);
					return;
				}
			}
			throw new MissingMethodException(method);
		}
	}
}
