// Stand-in for the device library's data types: the records the recovery engine hands to the
// view models (one wrapper per contact, call, conversation or file) and the scan types.
using System;
using System.Collections.Generic;

namespace DeviceService
{
    public enum ScanType
    {
        Contact,
        Message,
        CallHistory,
        Whatsapp,
        Whatsapp_Attachment,
        Photo,
        Music,
        Video,
        Document,
    }

    public class BaseInfoWrapper
    {
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Set by the view models from the user's selection; the engine recovers the checked items.
        /// </summary>
        public bool IsCheck { get; set; }
    }

    public class ContactsInfoWrapper : BaseInfoWrapper
    {
        public string Name { get; set; }
        public string MainNumber { get; set; }
        public List<string> PhoneNumberList { get; set; } = new List<string>();
        public List<string> EmailList { get; set; } = new List<string>();
    }

    public class CallHistoryInfoWrapper : BaseInfoWrapper
    {
        public string PhoneName { get; set; }
        public string PhoneNumber { get; set; }
        /// <summary>Length of the call as text (h:mm:ss).</summary>
        public string Duration { get; set; }
        public DateTime Time { get; set; }
        /// <summary>Incoming, Outgoing, Missed, or the call log's type number.</summary>
        public string CallType { get; set; }
    }

    /// <summary>
    /// The two pairs of names are the same values: TO = SEND (written on the phone), FROM = RECEIVE.
    /// </summary>
    public enum MessagePort
    {
        TO = 0,
        SEND = 0,
        FROM = 1,
        RECEIVE = 1,
    }

    public class MessageContentWrapper
    {
        public MessagePort Port { get; set; }
        public string Content { get; set; }
        public DateTime Time { get; set; }
    }

    /// <summary>
    /// One conversation (SMS thread or WhatsApp chat).
    /// </summary>
    public class MessagesInfoWrapper : BaseInfoWrapper
    {
        /// <summary>The contact's name, or the number when there is none.</summary>
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        /// <summary>The texts of all messages, one per line (searched by the filter).</summary>
        public string ChatContent { get; set; }
        public List<MessageContentWrapper> ContentList { get; set; } = new List<MessageContentWrapper>();
    }

    /// <summary>
    /// A photo, also a WhatsApp attachment. ThumbPath is the absolute path of an image to show.
    /// </summary>
    public class PhotoInfoWrapper : BaseInfoWrapper
    {
        public string PhotoName { get; set; }
        public string ThumbPath { get; set; }
        /// <summary>The file on the phone (copied on recovery).</summary>
        public string FilePath { get; set; }
    }

    /// <summary>
    /// ThumbPath is empty: no thumbnail is made, the views show their placeholder.
    /// </summary>
    public class VideoInfoWrapper : BaseInfoWrapper
    {
        public string VideoName { get; set; }
        public string ThumbPath { get; set; }
        public string FilePath { get; set; }
    }

    public class MusicInfoWrapper : BaseInfoWrapper
    {
        public string MusicName { get; set; }
        public string FilePath { get; set; }
    }

    public class DocumentInfoWrapper : BaseInfoWrapper
    {
        public string Name { get; set; }
        public string FilePath { get; set; }
    }
}
