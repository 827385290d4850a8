/*
 * Holds one distinct log message with its first stack trace, its type and a repeat count, and
 * writes the text and count into the button the console made for it.
 */
using UnityEngine;

namespace RENSARIO.Console
{
	/// <summary>
	/// One distinct log message: logName holds its text and stackTrace its stack trace.
	/// </summary>
	public class ConsoleLog
    {
        public string logName;
        public string stackTrace;
        public LogType logType = LogType.Log;
        public int amount = 1;
        public LogButton button;

		public ConsoleLog(string logName, string stackTrace, LogType logType) 
		{
            this.logName = logName;
            this.stackTrace = stackTrace;
            this.logType = logType;
		}

        /// <summary>
        /// button must be assigned first; the color tints both the name and the count.
        /// </summary>
        public void InitButton(Color col)
        {
            button.logName.text = logName;
            button.amount.text = amount.ToString();
            button.logName.color = col;
            button.amount.color = col;
        }

        public void UpdateButton()
        {
            button.amount.text = amount.ToString();
        }
    }
}
