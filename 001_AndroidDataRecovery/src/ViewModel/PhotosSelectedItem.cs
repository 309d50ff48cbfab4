/*
 * Wraps one scanned photo record with a selection flag, a template number and a thumbnail for
 * binding, and tells a subscriber when the selection changes.
 */
using System;
using System.Windows.Media;
using DeviceService;
using Peldabex.Util.Helper;

namespace Android_Data_Recovery.ViewModel
{
    public class PhotosSelectedItem : ViewModelBase
    {
        private bool isSelected;
        private int templateType;
        private ImageSource thumbnailSource;
        private PhotoInfoWrapper info;

        public event ItemSelectChangedEventHandel ItemSelectChangedEvent;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;

                    this.RaisePropertyChanged("IsSelected");

                    // Unlike MusicSelectedItem, the event fires only when the value really
                    // changes, so assigning the same value raises neither notice.
                    if (ItemSelectChangedEvent != null)
                    {
                        ItemSelectChangedEvent(this, EventArgs.Empty);
                    }
                }
            }
        }

        public int TemplateType
        {
            get { return templateType; }
            set
            {
                templateType = value;
                // TemplateType and ThumbnailSource raise their change notice on every assignment,
                // even when the value is unchanged.
                this.RaisePropertyChanged("TemplateType");
            }
        }

        public ImageSource ThumbnailSource
        {
            get { return thumbnailSource; }
            set
            {
                thumbnailSource = value;
                this.RaisePropertyChanged("ThumbnailSource");
            }
        }

        /// <summary>
        /// Info raises no change notice, so bindings do not see a later replacement of the record.
        /// </summary>
        public PhotoInfoWrapper Info
        { get { return info; } set { info = value; } }

        private bool isCanCompress = false;
        //是否可以被缩图
        public bool IsCanCompress
        { get { return isCanCompress; } set { isCanCompress = value; } }
    }
}
