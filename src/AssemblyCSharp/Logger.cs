/*
 * Sends DEBUG, INFO and ERROR messages through one formatter to Unity's console. The init, flush
 * and close methods do nothing.
 */
namespace AssemblyCSharp
{
	/// <summary>
    ///  Log System 日志系统
	/// </summary>
	public static class Logger
	{
		private static void InitLogger()
		{
			
		}

		public static void DEBUG(string tag, string message)
		{
			WriteLogEntry("DEBUG", tag, message);
		}

		public static void INFO(string tag, string message)
		{
			WriteLogEntry("INFO", tag, message);
		}

		public static void ERROR(string tag, string message)
		{
			WriteLogEntry("ERROR", tag, message);
		}

		private static void WriteLogEntry(string type, string tag, string message)
		{
			// For example, INFO with tag Net and message up prints "INFO [Net] up".
			UnityEngine.Debug.Log(type + " [" + tag + "] " + message);
		}

		
		public static void FlushLog()
		{
			
		}

		
		public static void CloseLog()
		{
			
		}
	}
}
