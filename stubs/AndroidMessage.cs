// Stand-in for the native Android dialog plug-in: Create prints the dialog's title and message.
using UnityEngine;

public static class AndroidMessage
{
	public static void Create(string title, string message) => Debug.Log("Dialog: " + title + " / " + message);
}
