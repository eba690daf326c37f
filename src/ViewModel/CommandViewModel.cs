/*
 * Abstract base for view models that need a logger and a root element. It keeps both passed-in
 * objects, two shared cell style key names, a load flag for subclasses, and a change-notifying
 * IsEmpty flag.
 */
using Alnonex.Framework.Api;
using ZALRIREN.Framework.FCClientInfrastructure.Wpf;
using System.Windows;

namespace ZALRIREN.Plugins.PortfolioPanorama.ViewModel
{
    internal abstract class CommandViewModel : FCViewModelBase
    {
        protected readonly DependencyObject _root;
        protected readonly ILoggerContext _logger;
        protected const string YellowLightweightCell = "YellowLightweightCell";
        protected const string LyLightweightCell = "LyLightweightCell";
        /// <summary>
        /// Subclasses set and check this flag themselves; nothing in the base class reads it.
        /// </summary>
        protected bool _contentLoaded;
        private bool _isEmpty;

        public CommandViewModel(ILoggerContext loggerContext, DependencyObject root) : base(loggerContext)
        {
            _logger = loggerContext;
            _root = root;
        }

        public bool IsEmpty
        {
            get => _isEmpty;
            set => SetProperty(ref _isEmpty, value);
        }
    }
}
