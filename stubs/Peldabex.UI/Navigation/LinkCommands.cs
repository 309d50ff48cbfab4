// Stand-in for the maker's UI library: the navigation command that changes the page of a frame.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Peldabex.UI.Navigation
{
    public static class LinkCommands
    {
        /// <summary>
        /// Parameter "View/X.xaml" (the target is the frame) or "View/X.xaml|FrameName|Transition".
        /// </summary>
        public static readonly NavigateLinkCommand NavigateLink = new NavigateLinkCommand();
    }

    /// <summary>
    /// A RoutedCommand whose Execute navigates directly. RoutedCommand.Execute with a null target
    /// goes to the element with keyboard focus, and does nothing when none has it (the window is
    /// not active, or a dialog has just closed); the callers pass null and name the frame instead.
    /// </summary>
    public sealed class NavigateLinkCommand : RoutedCommand
    {
        internal NavigateLinkCommand()
            : base("NavigateLink", typeof(LinkCommands))
        {
        }

        /// <summary>
        /// Navigates the frame to the page, a XAML file of the application. The frame is target
        /// when it is a frame and no other frame is named; otherwise the frame with that name,
        /// searched from the main window down, through the content of frames. Nothing happens when
        /// no such frame exists. The transition (Up, Down, LeftReplace, RightReplace) is accepted
        /// and not animated.
        /// </summary>
        public new void Execute(object parameter, IInputElement target)
        {
            string link = parameter as string;
            if (string.IsNullOrEmpty(link))
            {
                return;
            }
            string[] parts = link.Split('|');
            string page = parts[0].Trim().TrimStart('/');
            string frameName = parts.Length > 1 ? parts[1].Trim() : string.Empty;

            Frame frame = target as Frame;
            if (frameName.Length > 0 && (frame == null || frame.Name != frameName))
            {
                Window mainWindow = Application.Current == null ? null : Application.Current.MainWindow;
                frame = FindFrame(mainWindow, frameName, new HashSet<DependencyObject>());
            }
            if (frame != null)
            {
                frame.Navigate(new Uri("pack://application:,,,/" + page, UriKind.Absolute));
            }
        }

        private static Frame FindFrame(DependencyObject element, string name, HashSet<DependencyObject> seen)
        {
            if (element == null || !seen.Add(element))
            {
                return null;
            }
            Frame frame = element as Frame;
            if (frame != null && frame.Name == name)
            {
                return frame;
            }

            List<DependencyObject> children = new List<DependencyObject>();
            if (element is Visual || element is Visual3D)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
                {
                    children.Add(VisualTreeHelper.GetChild(element, i));
                }
            }
            foreach (object child in LogicalTreeHelper.GetChildren(element))
            {
                DependencyObject childObject = child as DependencyObject;
                if (childObject != null)
                {
                    children.Add(childObject);
                }
            }
            // A frame's page is not its logical child, and is not in the visual tree before layout.
            ContentControl contentControl = element as ContentControl;
            if (contentControl != null && contentControl.Content is DependencyObject)
            {
                children.Add((DependencyObject)contentControl.Content);
            }

            foreach (DependencyObject child in children)
            {
                Frame found = FindFrame(child, name, seen);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
