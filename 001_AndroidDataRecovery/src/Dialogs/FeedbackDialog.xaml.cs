/*
 * A feedback window that collects an email address, a message and two log-attachment choices, then
 * sends them without blocking the UI. Submitting first validates the email and message, and an
 * error popup stops the submit. Otherwise the form is replaced by a submitting template while the
 * window shrinks and slides down. When sending finishes, the result is marshalled back to the UI
 * thread, which swaps in a success or failure template. Retry restores the form template and
 * reverses the resize. Popups close when the user types in the matching box or clicks the window.
 */
using Android_Data_Recovery.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Peldabex.UI.Controls;
using WebLogWrapper;
using Peldabex.Util.NetUtils;
using Peldabex.Util.Helper;
using Peldabex.Util;
using System.Threading.Tasks;
using Android_Data_Recovery.ViewModel;

namespace Android_Data_Recovery.Dialogs
{
    public class ReportInfo
    {
        public string Content { get; set; }
        public string ReportEmail { get; set; }
    }

    public partial class FeedbackDialog : MetroWindow
    {
        public FeedbackDialog()
        {
            InitializeComponent();
        }

        private void btn_Submit_Click(object sender, RoutedEventArgs e)
        {
            // Controls are searched for by name in the visual tree on each click, so they are
            // taken from whatever template content_presenter currently shows.
            var tbEmail = VisualTreeHelper.GetChildObject<TextBox>(this, "tb_emailText");
            var tbContent = VisualTreeHelper.GetChildObject<TextBox>(this, "tb_ContentText");
            var popupEmailError = VisualTreeHelper.GetChildObject<Popup>(this, "popupEmailError");
            var popupContentEmpty = VisualTreeHelper.GetChildObject<Popup>(this, "popupContentEmpty");
            var checkAttachLog = VisualTreeHelper.GetChildObject<CheckBox>(this, "Attach_file_log");
            var dbAttachLog = VisualTreeHelper.GetChildObject<CheckBox>(this, "Attach_database_log");
            var attachLogIsChecked = checkAttachLog.IsChecked;
            // A missing database checkbox counts as unchecked.
            var attachDBIsChecked = dbAttachLog != null ? dbAttachLog.IsChecked : false;
            
            // If either control is missing, the email check is skipped. Otherwise an invalid
            // address opens the popup and ends the submit before the content is checked.
            if (tbEmail != null && popupEmailError != null)
            {
                if (!Verify.IsEmail(tbEmail.Text))
                {
                    popupEmailError.IsOpen = true;
                    return;
                }
                popupEmailError.IsOpen = false;
            }

            if (tbContent != null && popupContentEmpty != null)
            {
                // Only an empty string fails here; text made only of spaces passes.
                if (string.IsNullOrEmpty(tbContent.Text))
                {
                    popupContentEmpty.IsOpen = true;
                    return;
                }
                popupContentEmpty.IsOpen = false;
            }

            //开始Submit过程
            content_presenter.Opacity = 0;
            content_presenter.ContentTemplate = TryFindResource("SubmittingTemplate") as DataTemplate;
            // Height goes from its current value to 240 over the first 300 ms, then Top moves down
            // 80 between 300 and 400 ms. For example, a window 430 high at Top 100 ends 240 high
            // at Top 180.
            Storyboard storyboard = new Storyboard();
            DoubleAnimationUsingKeyFrames animationHeight = new DoubleAnimationUsingKeyFrames();
            DoubleKeyFrameCollection heightDoubleKeyFrames = animationHeight.KeyFrames;
            heightDoubleKeyFrames.Add(new EasingDoubleKeyFrame(Height, TimeSpan.FromMilliseconds(0), new ExponentialEase { EasingMode = EasingMode.EaseInOut, Exponent = 0.5 }));
            heightDoubleKeyFrames.Add(new EasingDoubleKeyFrame(240, TimeSpan.FromMilliseconds(300),new ExponentialEase { EasingMode = EasingMode.EaseInOut, Exponent = 0.5 }));
            storyboard.Children.Add(animationHeight);
            Storyboard.SetTarget(animationHeight, this);
            Storyboard.SetTargetProperty(animationHeight, new PropertyPath(HeightProperty));
            DoubleAnimationUsingKeyFrames animationTop = new DoubleAnimationUsingKeyFrames();
            DoubleKeyFrameCollection topDoubleKeyFrames = animationTop.KeyFrames;
            topDoubleKeyFrames.Add(new EasingDoubleKeyFrame(Top, TimeSpan.FromMilliseconds(300), new ExponentialEase { EasingMode = EasingMode.EaseInOut, Exponent = 0.5 }));
            topDoubleKeyFrames.Add(new EasingDoubleKeyFrame(Top + 80, TimeSpan.FromMilliseconds(400), new ExponentialEase { EasingMode = EasingMode.EaseInOut, Exponent = 0.5 }));
            storyboard.Children.Add(animationTop);
            Storyboard.SetTarget(animationTop, this);
            Storyboard.SetTargetProperty(animationTop, new PropertyPath(TopProperty));
            storyboard.Begin();
            // Begin returns at once, so the new template is made visible right away rather than
            // after the animation.
            content_presenter.Opacity = 1;

            //提交错误报告
            var email = tbEmail.Text;
            var content = tbContent.Text;

            Task.Factory.StartNew(() =>
            {
                // FeedbackReport sends the message and the attachments from the application base
                // directory, retrying while the network is up; 0 means everything was sent.
                int res = FeedbackReport.Send(email, content, attachLogIsChecked == true, attachDBIsChecked == true, AppDomain.CurrentDomain.BaseDirectory);
                // The template can only be changed on the UI thread, so the result is posted back
                // there from the worker.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    if (res == 0) // 表示成功发送了报告
                    {
                        content_presenter.ContentTemplate = TryFindResource("SubmitSucceedTemplate") as DataTemplate;
                    }
                    else
                    {
                        // Any non-zero result is shown as a failure.
                        content_presenter.ContentTemplate = TryFindResource("SubmitFailedTemplate") as DataTemplate;
                    }
                });
            });

        }
        
        //拖动窗口
        private void dlg_FeedbackDialog_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any click on the window closes both validation popups first, because a popup does
            // not move with the window while it is dragged.
            var popupEmailError = VisualTreeHelper.GetChildObject<Popup>(this, "popupEmailError");
            var popupContentEmpty = VisualTreeHelper.GetChildObject<Popup>(this, "popupContentEmpty");
            if (popupEmailError != null)
            {
                popupEmailError.IsOpen = false;
            }
            if (popupContentEmpty != null)
            {
                popupContentEmpty.IsOpen = false;
            }
            // DragMove works only while the left button is down; other buttons would throw.
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        private void tb_emailText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Editing the email box clears its error popup, so the error stays visible only until
            // the user starts correcting it.
            var popupEmailError = VisualTreeHelper.GetChildObject<Popup>(this, "popupEmailError");
            if (popupEmailError != null && popupEmailError.IsOpen)
            {
                popupEmailError.IsOpen = false;
            }
        }

        private void tb_ContentText_TextChanged(object sender, TextChangedEventArgs e)
        {
            var popupContentEmpty = VisualTreeHelper.GetChildObject<Popup>(this, "popupContentEmpty");
            if (popupContentEmpty != null && popupContentEmpty.IsOpen)
            {
                popupContentEmpty.IsOpen = false;
            }
        }

        private void btn_Ok_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void dlg_FeedbackDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The form template is applied at load, because btn_Submit_Click looks up the form
            // controls inside it.
            content_presenter.ContentTemplate = TryFindResource("mainTemplate") as DataTemplate;
        }

        private void btn_retry_Click(object sender, RoutedEventArgs e)
        {
            // 重新 submit， 
            content_presenter.Opacity = 0;
            content_presenter.ContentTemplate = TryFindResource("mainTemplate") as DataTemplate;
            Storyboard storyboard = new Storyboard();
            DoubleAnimationUsingKeyFrames animationHeight = new DoubleAnimationUsingKeyFrames();
            DoubleKeyFrameCollection heightDoubleKeyFrames = animationHeight.KeyFrames;
            heightDoubleKeyFrames.Add(new EasingDoubleKeyFrame(240, TimeSpan.FromMilliseconds(100), new ExponentialEase { EasingMode = EasingMode.EaseInOut, Exponent = 0.5 }));
            heightDoubleKeyFrames.Add(new EasingDoubleKeyFrame(430, TimeSpan.FromMilliseconds(430), new ExponentialEase { EasingMode = EasingMode.EaseInOut, Exponent = 0.5 }));
            storyboard.Children.Add(animationHeight);
            Storyboard.SetTarget(animationHeight, this);
            Storyboard.SetTargetProperty(animationHeight, new PropertyPath(HeightProperty));
            DoubleAnimationUsingKeyFrames animationTop = new DoubleAnimationUsingKeyFrames();
            DoubleKeyFrameCollection topDoubleKeyFrames = animationTop.KeyFrames;
            topDoubleKeyFrames.Add(new EasingDoubleKeyFrame(Top, TimeSpan.FromMilliseconds(0), new ExponentialEase { EasingMode = EasingMode.EaseInOut, Exponent = 0.5 }));
            topDoubleKeyFrames.Add(new EasingDoubleKeyFrame(Top - 80, TimeSpan.FromMilliseconds(100), new ExponentialEase { EasingMode = EasingMode.EaseInOut, Exponent = 0.5 }));
            storyboard.Children.Add(animationTop);
            Storyboard.SetTarget(animationTop, this);
            Storyboard.SetTargetProperty(animationTop, new PropertyPath(TopProperty));
            storyboard.Begin();
            content_presenter.Opacity = 1;
        }

        void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
