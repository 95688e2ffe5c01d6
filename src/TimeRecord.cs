/*
 * Timer for a using block. Construction resets and starts one stopwatch shared by all instances,
 * and Dispose stops it and logs the tag with the elapsed time.
 */
using UnityEngine;
using System;
using System.Diagnostics;

/// <summary>
/// 計測用.
/// </summary>
public class TimeRecord : IDisposable {
	private static Stopwatch m_Watch = new Stopwatch();
	private string m_tag = string.Empty;

	public TimeRecord(string tag) {
		m_tag = tag;
		m_Watch.Reset();
		m_Watch.Start();
	}

	public void Dispose() {
		m_Watch.Stop();
		UnityEngine.Debug.Log(string.Format("{0} : {1}", m_tag, m_Watch.Elapsed));
	}
}
