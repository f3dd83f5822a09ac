/*
 * Keeps a table of page keys to relative URIs and navigates by setting the Source of a Frame named
 * "MainFrame" found in the main window's visual tree. Configure must register a key before
 * NavigateTo uses it. NavigateTo records a key in a history list only when the parameter's text is
 * empty. GoBack uses that history to navigate to the previous page. CurrentPageKey raises change
 * notification through ViewModelBase.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SoldeRo.ViewModel
{
    public class NavigationService : ViewModelBase, INavigationService
    {
        readonly Dictionary<string, Uri> _pagesByKey;
        /// <summary>
        /// Page keys in navigation order; the last entry is the current page when that page was
        /// opened with an empty parameter.
        /// </summary>
        readonly List<string> _history;
        string _currentPageKey;
        object _parameter;

        public string CurrentPageKey
        {
            get
            {
                return _currentPageKey;
            }
            private set
            {
                // MvvmLight's Set raises PropertyChanged only when the key actually changes;
                // Parameter's setter raises nothing.
                Set(() => CurrentPageKey, ref _currentPageKey, value);
            }
        }

        public object Parameter
        {
            get
            {
                return _parameter;
            }
            private set
            {
                _parameter = value;
            }
        }

        public NavigationService()
        {
            _pagesByKey = new Dictionary<string, Uri>();
            _history = new List<string>();
        }

        public void GoBack()
        {
            // Example: history [a, b, c] drops c, takes b, drops b, and then NavigateTo re-adds b,
            // giving [a, b]. With one or no entries it does nothing.
            if (_history.Count > 1)
            {
                _history.RemoveAt(_history.Count - 1);
                string backPageKey = _history.Last();
                _history.RemoveAt(_history.Count - 1);
                NavigateTo(backPageKey, "");
            }
        }

        public void NavigateTo(string pageKey)
        {
            NavigateTo(pageKey, "");
        }

        public virtual void NavigateTo(string pageKey, object parameter)
        {
            // Configure locks the same dictionary, so registration and navigation never
            // interleave.
            lock (_pagesByKey)
            {
                if (!_pagesByKey.ContainsKey(pageKey))
                {
                    throw new ArgumentException("ViewModelNavigationServiceDontNull" + pageKey + "。", nameof(pageKey));
                }

                // The frame is looked up on every call by walking the main window's visual tree;
                // if no element named "MainFrame" exists, the source is not changed but the
                // key and history still are.
                Frame frame = FindVisualChildByName(Application.Current.MainWindow, "MainFrame") as Frame;
                if (frame != null)
                {
                    frame.Source = _pagesByKey[pageKey];
                }

                // parameter is dereferenced below through ToString, so callers must pass a
                // non-null value.
                Parameter = parameter;

                // A call such as NavigateTo("x", 5) changes the page but leaves history untouched,
                // so GoBack cannot return to it.
                if (parameter.ToString().Equals(""))
                {
                    _history.Add(pageKey);
                }

                CurrentPageKey = pageKey;
            }
        }

        public void Configure(string key, Uri pageType)
        {
            // Registering an existing key replaces its URI, so the last call wins.
            lock (_pagesByKey)
            {
                if (_pagesByKey.ContainsKey(key))
                {
                    _pagesByKey[key] = pageType;
                }
                else
                {
                    _pagesByKey.Add(key, pageType);
                }
            }
        }

        /// <summary>
        /// Depth-first, pre-order search that returns the first element whose Name matches, or
        /// null.
        /// </summary>
        private static FrameworkElement FindVisualChildByName(DependencyObject parent, string name)
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            if (count < 1)
            {
                return null;
            }

            for (int i = 0; i < count; i++)
            {
                FrameworkElement child = VisualTreeHelper.GetChild(parent, i) as FrameworkElement;
                if (child == null)
                {
                    // A child that is not a FrameworkElement is skipped along with its whole
                    // subtree, because the recursion below is never reached for it.
                    continue;
                }

                if (child.Name == name)
                {
                    return child;
                }

                FrameworkElement found = FindVisualChildByName(child, name);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
