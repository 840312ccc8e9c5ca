/*
 * Static ring of message lines: Init fills it with a fixed count of placeholders, and each Message
 * appends a line and drops the oldest, so the count stays the same.
 */
using UnityEngine;
using System.Collections.Generic;



public static class MSGR
{
	public static List<string> messStrs;

	public static bool ShowFlag = true;
	public static bool firstTimeInit = true;

	public static void ShowMsgBox ()
	{
		ShowFlag = true;
	}

	public static void HideMsgBox ()
	{
		ShowFlag = false;
	}

	public static void Init (int count, string initstring = "")
	{
		messStrs = new List<string> ();
		for (int i = 0; i < count; i++) {
			messStrs.Add (initstring);
		}
	}

	public static void Message (string message)
	{
		// Without Init the new list is empty, so RemoveAt(0) drops the message that was just
		// added.
		if (messStrs == null) {
			messStrs = new List<string> ();
		}
		messStrs.Add (message);
		messStrs.RemoveAt (0);
	}

}
