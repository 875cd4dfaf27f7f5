using UnityEngine;

public static class PasteBoard
{
    /// <summary>
    /// Puts the text on the system clipboard, ready to paste elsewhere.
    /// </summary>
    public static void Paste(string text)
    {
        GUIUtility.systemCopyBuffer = text;
    }
}
