/*
 * Copies every Unity log message, with its stack trace, into a timestamped file under
 * persistentDataPath/logs. The constructor creates the folder and file, subscribes to the log
 * event and starts the cleanup of old files. Destroy closes the writer and unsubscribes.
 */
using UnityEngine;
using System.IO;
using System;
using UniRx;


public class LogPersiterService : IService, IDestroyable
{
	private StreamWriter _logWritter;

	public LogPersiterService()
	{
		var logDir = GetLogsPath();

		if (!Directory.Exists(logDir))
		{
			Directory.CreateDirectory(logDir);
			Debug.Log("#LogPersister# Created logs dir");
		}

		var logFile = logDir + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".log";
		Debug.Log("#LogPersister# Creating logfile " + logFile);

		_logWritter = File.CreateText(logFile);
		// Each line reaches disk as soon as it is written, so the file keeps its content if the
		// app dies.
		_logWritter.AutoFlush = true;
		
		// The threaded event can be raised from any thread, so HandleLog may run outside the main
		// thread.
		Application.logMessageReceivedThreaded += HandleLog;

		CleanUpLogs();
	}

	public void Destroy()
	{
		_logWritter.Close();
		_logWritter.Dispose();

		Application.logMessageReceivedThreaded -= HandleLog;
    }

    public string GetLogsPath()
	{
		return  Application.persistentDataPath + "/logs/";
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
		string formattedLine = string.Format("[{0}] {1}", type, logString);

		_logWritter.WriteLine(formattedLine);
		_logWritter.WriteLine(stackTrace);
    }

	private void CleanUpLogs()
	{
		var dirPath = GetLogsPath();
		var now = DateTime.Now;

		// The directory scan runs as a background work item, so it does not block the constructor.
		Observable.Start(() => 
        {
			foreach (var f in Directory.GetFiles(dirPath))
			{
				var lastTimeAccess = File.GetLastWriteTime(f);

				// Age is measured by last write time against the moment cleanup began. The file
				// just created is therefore never removed.
				if ((now - lastTimeAccess).TotalDays > 30)
				{
					File.Delete(f);
					Debug.Log("#LogPersister# Deleting old log file " + f);
				}
			}
		}).Take(1).Subscribe();
	}
}
