/*
 * Holds one tutorial's settings (id, the level it runs on, its text lines) and its progress, which
 * persists through SaveData under keys built from guideId. TextIndex, Step and Finished load
 * lazily on the first read and write through on each change. The private fields hold -1 until they
 * are loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[System.Serializable]
public class GuideData
{
    public int guideId;
    public int targetLevel;
    public List<string> guideTexts = new List<string>();
    /// <summary>
    /// Returns an empty string once TextIndex passes the last line, e.g. index 3 with three texts.
    /// </summary>
    public string Text { get { return TextIndex < guideTexts.Count ? guideTexts[TextIndex] : ""; } }

    #region Serialize
    [System.NonSerialized]
    private int _textIndex = -1;
    [System.NonSerialized]
    private int _step = -1;
    [System.NonSerialized]
    private int _finished = -1;


    [ShowInInspector]
    public int TextIndex
    {
        get
        {
            // A stored value of -1 looks the same as not loaded, so it is read again from SaveData
            // on every access.
            if (_textIndex == -1)
                _textIndex = SaveData.Load<int>("G_TextIndex_" + guideId, 0);
            return _textIndex;
        }
        set
        {
            if (_textIndex == value)
                return;
            _textIndex = value;
            SaveData.Save("G_TextIndex_" + guideId, value);
        }
    }
    [ShowInInspector]
    public int Step
    {
        get
        {
            if (_step == -1)
                _step = SaveData.Load<int>("G_Step_" + guideId, 1);
            return _step;
        }
        set
        {
            if (_step == value)
                return;
            _step = value;
            SaveData.Save("G_Step_" + guideId, value);
        }
    }

    [ShowInInspector]
    public bool Finished
    {
        get
        {
            bool value = _finished == 1;
            // Loads without caching: _finished stays -1 until the setter runs, so every read
            // before then goes to SaveData.
            if (_finished == -1)
                value = SaveData.Load<bool>("G_Finished_" + guideId, false);
            return value;
        }
        set
        {
            // Compares against the getter, so the first set also consults the saved value before
            // writing.
            if (Finished == value)
                return;
            _finished = value ? 1 : 0;
            SaveData.Save("G_Finished_" + guideId, value);
        }
    }
    #endregion
}
