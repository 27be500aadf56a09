// Stand-in for the host program's Lorvator.Data.Plugins: the interface through which the host
// finds and drives a data plug-in.
namespace Lorvator.Data.Plugins
{
	public interface ILorvatorDataPlugin
	{
		string Language { set; }
		string Name { get; }
		string Text { get; }
		bool CanImport { get; }
		bool CanExport { get; }
		string SelectedFile { get; }
		ParticipantList Import();
		ParticipantList Import(string filename);
		void Export(ParticipantList results);
		void Export(ParticipantList results, string filename);
	}
}
