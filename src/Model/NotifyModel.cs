/*
 * Gives models a Set helper that stores a new value and raises PropertyChanged with the calling
 * property's name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZALRIREN.Plugins.PortfolioPanorama.Model
{
    /// <summary>
    /// Raises PropertyChanged for the models shown in trees and grids.
    /// </summary>
    public abstract class NotifyModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // Equal values return early, so assigning the current value raises no event; e.g.
            // setting "A" over "A" stays silent.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
