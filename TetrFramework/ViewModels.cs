/*
 * Two base classes for bindable objects. BaseViewModel raises property-change notifications and
 * keeps a list of error messages for each property, which WPF validation reads through HasErrors,
 * GetErrors and ErrorsChanged. ViewModelBase gives its subclasses only change notification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace TetrFramework
{
    /// <summary>Base of the model classes: change notification, a row number and per-property errors.</summary>
    public class BaseViewModel : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// Keyed by property name. The empty string stands for the object as a whole, and a null
        /// name maps to it both when adding and when reading, so both reach the same list.
        /// </summary>
        private readonly Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();
        private int simpleIndex;

        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>An empty property name tells bindings that every property changed.</summary>
        public void RaiseAllPropertiesChanged()
        {
            // Bindings take an empty property name to mean that every property changed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }

        /// <summary>Row number in the list the object was loaded into.</summary>
        public int SimpleIndex
        {
            get => simpleIndex;
            set { simpleIndex = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// True once any list holds a message. A key whose list is empty counts as having no error.
        /// </summary>
        public bool HasErrors => errors.Any(e => e.Value.Count > 0);

        public IEnumerable GetErrors(string propertyName)
        {
            // A property with no list gets null, not an empty sequence.
            return errors.TryGetValue(propertyName ?? string.Empty, out var list) ? list : null;
        }

        public void AddError(string error, string propertyName)
        {
            propertyName = propertyName ?? string.Empty;
            if (!errors.TryGetValue(propertyName, out var list)) errors[propertyName] = list = new List<string>();
            // A duplicate message is skipped and raises no ErrorsChanged, so validating the same
            // value again adds no entry.
            if (list.Contains(error)) return;
            list.Add(error);
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }
    }

    /// <summary>Base of the RegistraUX page view models.</summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
