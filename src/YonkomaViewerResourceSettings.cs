/*
 * Viewer settings for one stage: texture name, an existence flag, a count and a start value.
 */
using System;

[Serializable]
public class YonkomaViewerResourceSettings
{
    public string StageName = string.Empty;
    public string TextureName = string.Empty;
    public bool IsYonkomaExist;
    public int KomaNum;
    public int StartKoma;
}
