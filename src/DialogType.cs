/// <summary>
/// What PanelDialogUI's buttons do: Information only closes, StartUpdate quits on Cancel,
/// DownloadUpdate shows the progress slider and quits on OK, DateExpired quits on OK.
/// </summary>
public enum DialogType
{
    Information,
    StartUpdate,
    DownloadUpdate,
    DateExpired
}
