/*
 * Holds the element name the reorder behavior requires before it allows dragging.
 */
namespace Luminar4.RightPanel.Styles
{
    public static class ControlsNames
    {
        public const string LayerHeaderName = "LayerHeaderBorder";
    }
}
