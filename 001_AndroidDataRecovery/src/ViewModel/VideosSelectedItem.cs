/*
 * Wraps one scanned video record for list binding, with its selection state, thumbnail image and a
 * template type number. Every assignment to IsSelected raises ItemSelectChangedEvent, which the
 * owning list uses to recompute its select-all state.
 */
using System;
using System.Windows.Media;

namespace Android_Data_Recovery.ViewModel
{
    public class VideosSelectedItem : ViewModelBase
    {
        public event ItemSelectChangedEventHandel ItemSelectChangedEvent;

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // PropertyChanged is raised only for a real change, but the change event below
                // fires on every assignment, even one with an unchanged value, so a bulk selection
                // triggers one list-wide recheck per item.
                if (isSelected != value)
                {
                    isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
                if (ItemSelectChangedEvent != null)
                    ItemSelectChangedEvent(this, EventArgs.Empty);
            }
        }

        private int templateType;
        public int TemplateType
        {
            get { return templateType; }
            set
            {
                templateType = value;
                RaisePropertyChanged("TemplateType");
            }
        }

        private ImageSource thumbnailSource;
        public ImageSource ThumbnailSource
        {
            get { return thumbnailSource; }
            set
            {
                thumbnailSource = value;
                RaisePropertyChanged("ThumbnailSource");
            }
        }

        /// <summary>
        /// Info and IsCanCompress raise no change notification, so bindings see only the value
        /// present when they first read it.
        /// </summary>
        private DeviceService.VideoInfoWrapper info;
        public DeviceService.VideoInfoWrapper Info
        {
            get { return info; }
            set { info = value; }
        }

        private bool isCanCompress = false;
        public bool IsCanCompress
        {
            get { return isCanCompress; }
            set { isCanCompress = value; }
        }
    }
}
