// Stand-in for the host editor's enums. In the host, each second name of FilterGroupType is the same value
// as the first: the tabs report Canvas, HistorySteps, Presets and Professional, the panel looks them up as
// Tools, History, Overlays and Pro.
namespace Common.Infrastructure.Enums
{
    public enum FilterGroupType
    {
        None,
        Canvas,
        Tools = Canvas,
        Essentials,
        Creative,
        Portrait,
        Professional,
        Pro = Professional,
        Deprecated,
        HistorySteps,
        History = HistorySteps,
        Layers,
        Presets,
        Overlays = Presets
    }

    public enum NavigationToViewEnum
    {
        Crop,
        Crop2
    }

    public enum NavigationToViewRightPanelEnum
    {
        ViewItemInfo
    }

    /// <summary>
    /// Crop and the color picker, and the few filter kinds that the stand-in's groups hold.
    /// </summary>
    public enum FilterType
    {
        Crop,
        ColorPicker,
        Light,
        Structure,
        Erase,
        Glow,
        Sky,
        Face,
        Skin,
        DodgeBurn,
        Curves,
        OldSaturation,
        OldVignette
    }
}
