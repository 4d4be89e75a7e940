// Stand-in for the host editor's events that the panel publishes or listens to.
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Luminar.DAM.Core.Models.Nodes;
using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    public class NewDocumentCreated : PubSubEvent<IImageDocument> { }
    public class CurrentLayerChanged : PubSubEvent<ILayer> { }
    public class LayerNameChanged : PubSubEvent<LayerNameChangedParameters> { }
    public class DocumentUnloaded : PubSubEvent { }
    public class FilterValueChanged : PubSubEvent { }
}

namespace Common.Infrastructure.Events.FiltersCommandEvents
{
    public class FilterResetChanged : PubSubEvent { }
    public class FilterEnabledChanged : PubSubEvent { }
}

namespace Luminar.DAM.Core.Models.Nodes
{
    public class CatalogNodeModel { }
}

namespace Luminar.DAM.Core.DAMEvents
{
    public class SelectedNodeModelChanged : PubSubEvent<CatalogNodeModel> { }
}

namespace Common.Infrastructure.Events.ExportEvents
{
    public class ExportStarted : PubSubEvent { }
}

namespace Common.Infrastructure.Events
{
    public class CloseAppEvent : PubSubEvent { }
}

namespace Common.Infrastructure.Events.Navigation
{
    public class NavigationToModuleEvent : PubSubEvent<NavigationToViewEnum> { }
    public class NavigationToModuleRightPanelEvent : PubSubEvent<NavigationToViewRightPanelEnum> { }
}

namespace Common.Infrastructure.Events.UIEvents
{
    public class HistogramVisibilityChangedEvent : PubSubEvent<bool> { }
}

namespace Common.Infrastructure.Events.CropEvents
{
    public class CropExecuteEvent : PubSubEvent { }
}
