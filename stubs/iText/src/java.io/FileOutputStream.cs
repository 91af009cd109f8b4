// Stands in for java.io.FileOutputStream of the J# class library: writes a finished PDF to a file,
// creating it or replacing its contents.
using System.IO;

namespace java.io
{
	public class FileOutputStream : OutputStream
	{
		public FileOutputStream(string name) : base(new FileStream(name, FileMode.Create, FileAccess.Write)) {
		}
	}
}
