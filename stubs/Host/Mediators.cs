// Stand-in for the host editor's command mediators: one command object per host command, whose action the
// host (or the panel) sets and which runs only while an action is set.
using System;
using System.Linq;
using Common.Infrastructure.Mediators;
using Luminar.DAM.Core.Mediators;
using Prism.Commands;

namespace Common.Infrastructure.Mediators
{
    public class MediatorCommand
    {
        public Action ActionExecute { get; set; }

        public bool CanExecute() => ActionExecute != null;

        public void Execute()
        {
            if (CanExecute())
                ActionExecute();
        }

        public DelegateCommand ToDelegateCommand() => new DelegateCommand(Execute, CanExecute);
    }

    public class PanelsVisibilityCommands
    {
        public MediatorCommand HistoharmPanelVisibilityChange { get; } = new MediatorCommand();
    }

    public class ToolsCommands
    {
        public MediatorCommand Transform { get; } = new MediatorCommand();
    }

    public interface ICommonCommandMediatorContainer
    {
        PanelsVisibilityCommands PanelsVisibilityCommands { get; }
        ToolsCommands ToolsCommands { get; }
    }

    public class CommonCommandMediatorContainer : ICommonCommandMediatorContainer
    {
        public PanelsVisibilityCommands PanelsVisibilityCommands { get; } = new PanelsVisibilityCommands();
        public ToolsCommands ToolsCommands { get; } = new ToolsCommands();
    }

    public class CommandMediatorContainer
    {
        private readonly object[] _mediators = { new CommonCommandMediatorContainer(), new DAMCommandMediatorContainer() };

        public static CommandMediatorContainer Instance { get; } = new CommandMediatorContainer();

        public T GetMediator<T>() => _mediators.OfType<T>().First();
    }
}

namespace Luminar.DAM.Core.Mediators
{
    public class GalleryCommands
    {
        public MediatorCommand ResetAdjustment { get; } = new MediatorCommand();
        public MediatorCommand CopyAdjustment { get; } = new MediatorCommand();
        public MediatorCommand PasteAdjustment { get; } = new MediatorCommand();
        public MediatorCommand SyncAdjustment { get; } = new MediatorCommand();
    }

    public interface IDAMCommandMediatorContainer
    {
        GalleryCommands GalleryCommands { get; }
    }

    public class DAMCommandMediatorContainer : IDAMCommandMediatorContainer
    {
        public GalleryCommands GalleryCommands { get; } = new GalleryCommands();
    }
}
