using System.IO;

namespace Velvovex
{
	/// <summary>
	/// A log file of AutoGen's steps, one line each, marked with the tag and the level.
	/// </summary>
	public class AutoGenLog
	{
		StreamWriter writer;
		string tag;

		public static AutoGenLog CreateLogInstance(string fileName, string tag, bool clear)
		{
			AutoGenLog log = new AutoGenLog();
			log.writer = new StreamWriter(fileName, !clear);
			log.tag = tag;
			return log;
		}

		public void Append(string message)
		{
			write("INFO", message);
		}

		public void AppendWarning(string message)
		{
			write("WARNING", message);
		}

		public void AppendError(string message)
		{
			write("ERROR", message);
		}

		public void Unbind()
		{
			writer.Close();
		}

		void write(string level, string message)
		{
			writer.WriteLine("[" + tag + "] " + level + ": " + message);
		}
	}
}
