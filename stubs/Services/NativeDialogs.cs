// Stand-in for the native popup plugin (MobileNativeDialog, MobileNativeMessage, MNDialogResult):
// a dialog prints itself and stays open until the host answers it; a message prints itself.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum MNDialogResult { YES, NO }

public class MobileNativeDialog
{
    internal static readonly List<MobileNativeDialog> open = new List<MobileNativeDialog>();

    public event Action<MNDialogResult> OnComplete;

    public string Title { get; private set; }
    public string Message { get; private set; }
    public string Yes { get; private set; }
    public string No { get; private set; }

    public MobileNativeDialog(string title, string message, string yes, string no)
    {
        Title = title;
        Message = message;
        Yes = yes;
        No = no;
        open.Add(this);
        EngineHost.Print("dialog: " + this);
    }

    public override string ToString()
    {
        return Title + " | " + Message + " [" + Yes + "] [" + No + "]";
    }

    /// <summary>The open dialogs, oldest first.</summary>
    public static IEnumerable<MobileNativeDialog> Open { get { return open.ToArray(); } }

    /// <summary>Host: answers the oldest open dialog; false when none is open.</summary>
    public static bool AnswerOldest(MNDialogResult result)
    {
        if (open.Count == 0) return false;
        MobileNativeDialog dialog = open[0];
        open.RemoveAt(0);
        EngineHost.Print("dialog answered: " + (result == MNDialogResult.YES ? dialog.Yes : dialog.No));
        if (dialog.OnComplete != null) dialog.OnComplete(result);
        return true;
    }
}

public class MobileNativeMessage
{
    public MobileNativeMessage(string title, string message)
    {
        EngineHost.Print("message: " + title + " | " + message);
    }
}
