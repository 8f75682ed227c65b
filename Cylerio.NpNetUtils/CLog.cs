using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

namespace Cylerio.NpNetUtils
{
	/// <summary>
	/// Logging helpers: everything is written through System.Diagnostics.Trace.
	/// </summary>
	public class CLog
	{
		/// <summary>
		/// Adds a listener that writes every trace line to sFile.
		/// </summary>
		public static void InitLogging(string sFile, bool bAppend)
		{
			StreamWriter writer = new StreamWriter(sFile, bAppend, Encoding.UTF8);
			Trace.Listeners.Add(new TextWriterTraceListener(writer, "CLog"));
			Trace.AutoFlush = true;
			Trace.WriteLine(GetTimestamp() + " Logging started");
		}

		/// <summary>
		/// Writes the program, its version and the time, at the level of the given switch.
		/// </summary>
		public static void TraceHeader(TraceSwitch traceSwitch)
		{
			AssemblyName name = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName();
			Trace.WriteLineIf(traceSwitch.Level != TraceLevel.Off, GetTimestamp() + " " + name.Name + " " + name.Version + " (log level " + traceSwitch.Level + ")");
		}

		public static string GetTimestamp()
		{
			return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
		}

		/// <summary>
		/// The type, message and stack of an exception and of each inner exception.
		/// </summary>
		public static string DescribeException(Exception e)
		{
			StringBuilder sb = new StringBuilder();
			for (; e != null; e = e.InnerException)
			{
				sb.Append(e.GetType().FullName).Append(": ").AppendLine(e.Message);
				if (e.StackTrace != null)
					sb.AppendLine(e.StackTrace);
			}
			return sb.ToString();
		}
	}
}
