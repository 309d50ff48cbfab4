/*
 * Picks how one message entry in the message view is drawn, based on its direction. Port is turned
 * into text and parsed into MessagePort; TO maps to SenderContentListBoxTemplate and FROM to
 * ReceiverContentListBoxTemplate, both looked up from the messageView control.
 */
using Android_Data_Recovery.ViewModel;
using DeviceService;
using System;
using System.Windows;
using System.Windows.Controls;
using Peldabex.UI.Controls;

namespace Android_Data_Recovery.View.DetailView
{
    public class MessageContentTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {

            if (item == null)
                return base.SelectTemplate(item, container);

            if (item is MessageContentWrapper)
            {
                MessageContentWrapper itemSource = (MessageContentWrapper)item;
                MessagePort port;
                // Going through ToString lets Port be any value whose text is a MessagePort member
                // name or its number.
                Enum.TryParse(itemSource.Port.ToString(), out port);

               var parent = VisualTreeHelperEx.GetParentObject<UserControl>(container, "messageView");
                // Port values other than TO and FROM leave the switch and fall back to the base
                // selector.
                switch (port)
                {
                    case MessagePort.TO:
                        return parent.TryFindResource("SenderContentListBoxTemplate") as DataTemplate;
                    case MessagePort.FROM:
                        return parent.TryFindResource("ReceiverContentListBoxTemplate") as DataTemplate;
                }

            }
                   

            return base.SelectTemplate(item, container);
        }
    }
}
