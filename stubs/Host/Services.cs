// Stand-in for the host editor's containers, settings, dispatcher and application services. The host sets
// their values; nothing here renders or talks to a device.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;
using Common.Core.Interfaces;
using Luminar.Core.Documents;
using Prism.Events;

namespace Luminar.DAM.Core.Containers
{
    public class DAMContainer
    {
        public IImageDocument CurrentImageDocument { get; set; }
    }
}

namespace Luminar.Core.Containers
{
    public class LuminarContainer
    {
        public ILuminarImageDocument CurrentImageDocument { get; set; }
    }
}

namespace Luminar.DAM.Core.Settings
{
    public interface IDAMSettings
    {
        bool IsHistogramVisible { get; set; }
    }

    public class DAMSettings : IDAMSettings
    {
        public bool IsHistogramVisible { get; set; }
    }
}

namespace Luminar.DAM.Core.Interfaces
{
    public interface IRenderManager
    {
    }

    public class RenderManager : IRenderManager
    {
    }
}

namespace Common.Infrastructure.ApplicationEnvironment
{
    public interface IDispatcher
    {
        void InvokeAsync(Action action, DispatcherPriority priority, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Queues the work; the host's loop calls RunPending, which skips work whose token was cancelled.
    /// </summary>
    public class HostDispatcher : IDispatcher
    {
        private readonly Queue<(Action action, CancellationToken token)> _pending = new Queue<(Action, CancellationToken)>();

        public void InvokeAsync(Action action, DispatcherPriority priority, CancellationToken cancellationToken) =>
            _pending.Enqueue((action, cancellationToken));

        public void RunPending()
        {
            while (_pending.Count > 0)
            {
                var (action, token) = _pending.Dequeue();
                if (!token.IsCancellationRequested)
                    action();
            }
        }
    }
}

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// Holds the host's one event aggregator, which the host also hands to the panel.
    /// </summary>
    public class EventContainer
    {
        public static EventContainer EventInstance { get; } = new EventContainer();

        public IEventAggregator EventAggregator { get; set; } = new EventAggregator();
    }

    public class NavigationManager
    {
        public static NavigationManager Instance { get; } = new NavigationManager();

        /// <summary>
        /// Set by the host when a brush tool is picked.
        /// </summary>
        public bool IsBrushMode { get; set; }

        public void ExitBrushMode() => IsBrushMode = false;
    }
}

namespace Common.Plugin
{
    /// <summary>
    /// Off unless the host runs as a plug-in and sets it.
    /// </summary>
    public class PluginHelper
    {
        public static PluginHelper Instance { get; } = new PluginHelper();

        public bool IsPluginMode { get; set; }

        public bool IsPhotoshopHost { get; set; }

        public bool IsPhotoshopPlugin() => IsPluginMode && IsPhotoshopHost;
    }
}
