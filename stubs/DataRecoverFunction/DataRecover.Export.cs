// Stand-in for the recovery engine's export: writes the checked items of the last scan into the
// folder given, one sub-folder per type:
//   Contacts/contacts.vcf              vCard 3.0
//   CallHistory/call_history.csv       name, number, type, time, duration
//   Messages/messages.txt              one block per conversation, a line per message
//   WhatsApp/whatsapp.txt              the same for WhatsApp chats
//   WhatsApp Attachments/, Photos/, Videos/, Music/, Documents/   the files, copied
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DeviceService;

namespace DataRecoverFunction
{
    public partial class DataRecover
    {
        private static readonly ScanType[] RecoverOrder =
        {
            ScanType.Contact, ScanType.CallHistory, ScanType.Message, ScanType.Whatsapp, ScanType.Whatsapp_Attachment,
            ScanType.Photo, ScanType.Video, ScanType.Music, ScanType.Document,
        };

        private volatile bool recoverStopped;

        /// <summary>
        /// Writes every kept item whose IsCheck is set into dir, raising progress up to 100 (100
        /// once, at the end; also when nothing is checked). StopRecover ends it early, without 100.
        /// </summary>
        public void StartLocalRecover(string dir)
        {
            recoverStopped = false;
            List<KeyValuePair<ScanType, BaseInfoWrapper>> checkedItems;
            lock (dataLock)
            {
                checkedItems = items.Where(item => item.Value.IsCheck).ToList();
            }

            int done = 0;
            foreach (ScanType type in RecoverOrder)
            {
                List<BaseInfoWrapper> group = checkedItems.Where(item => item.Key == type).Select(item => item.Value).ToList();
                if (group.Count == 0)
                {
                    continue;
                }
                if (recoverStopped)
                {
                    return;
                }
                RecoverTypeChangeEvent?.Invoke(this, new RecoverTypeChangeArgs { ItemType = type });
                string folder = Path.Combine(dir, FolderName(type));
                Directory.CreateDirectory(folder);

                switch (type)
                {
                    case ScanType.Contact:
                        File.WriteAllText(Path.Combine(folder, "contacts.vcf"), ContactsText(group.Cast<ContactsInfoWrapper>()), Encoding.UTF8);
                        break;
                    case ScanType.CallHistory:
                        File.WriteAllText(Path.Combine(folder, "call_history.csv"), CallsText(group.Cast<CallHistoryInfoWrapper>()), Encoding.UTF8);
                        break;
                    case ScanType.Message:
                        File.WriteAllText(Path.Combine(folder, "messages.txt"), ConversationsText(group.Cast<MessagesInfoWrapper>()), Encoding.UTF8);
                        break;
                    case ScanType.Whatsapp:
                        File.WriteAllText(Path.Combine(folder, "whatsapp.txt"), ConversationsText(group.Cast<MessagesInfoWrapper>()), Encoding.UTF8);
                        break;
                    default:
                        foreach (BaseInfoWrapper item in group)
                        {
                            if (recoverStopped)
                            {
                                return;
                            }
                            CopyFile(FilePath(item), folder);
                            RaiseRecoverProgress(++done, checkedItems.Count);
                        }
                        continue;
                }
                done += group.Count;
                RaiseRecoverProgress(done, checkedItems.Count);
            }

            if (!recoverStopped)
            {
                RecoverProgressChangeEvent?.Invoke(this, new RecoverProgressChangeArgs { ProgressValue = 100 });
            }
        }

        public void StopRecover()
        {
            recoverStopped = true;
        }

        /// <summary>
        /// Progress while writing stays at 99 or below: the dialog takes anything above 99 as the end.
        /// </summary>
        private void RaiseRecoverProgress(int done, int total)
        {
            RecoverProgressChangeEvent?.Invoke(this, new RecoverProgressChangeArgs { ProgressValue = 99.0 * done / total });
        }

        private static string FolderName(ScanType type)
        {
            switch (type)
            {
                case ScanType.Contact: return "Contacts";
                case ScanType.CallHistory: return "CallHistory";
                case ScanType.Message: return "Messages";
                case ScanType.Whatsapp: return "WhatsApp";
                case ScanType.Whatsapp_Attachment: return "WhatsApp Attachments";
                case ScanType.Photo: return "Photos";
                case ScanType.Video: return "Videos";
                case ScanType.Music: return "Music";
                default: return "Documents";
            }
        }

        private static string FilePath(BaseInfoWrapper item)
        {
            if (item is PhotoInfoWrapper)
            {
                return ((PhotoInfoWrapper)item).FilePath;
            }
            if (item is VideoInfoWrapper)
            {
                return ((VideoInfoWrapper)item).FilePath;
            }
            if (item is MusicInfoWrapper)
            {
                return ((MusicInfoWrapper)item).FilePath;
            }
            return ((DocumentInfoWrapper)item).FilePath;
        }

        /// <summary>
        /// Copies file into folder under its own name, numbered when that name is taken. A file
        /// the phone no longer has is skipped.
        /// </summary>
        private static void CopyFile(string file, string folder)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            string extension = Path.GetExtension(file);
            string target = Path.Combine(folder, name + extension);
            for (int number = 2; File.Exists(target); number++)
            {
                target = Path.Combine(folder, name + " (" + number + ")" + extension);
            }
            try
            {
                File.Copy(file, target);
            }
            catch (IOException)
            {
            }
        }

        private static string ContactsText(IEnumerable<ContactsInfoWrapper> contacts)
        {
            var text = new StringBuilder();
            foreach (ContactsInfoWrapper contact in contacts)
            {
                text.Append("BEGIN:VCARD\r\nVERSION:3.0\r\n");
                text.Append("FN:").Append(VCardValue(contact.Name)).Append("\r\n");
                foreach (string number in contact.PhoneNumberList)
                {
                    text.Append("TEL:").Append(VCardValue(number)).Append("\r\n");
                }
                foreach (string email in contact.EmailList)
                {
                    text.Append("EMAIL:").Append(VCardValue(email)).Append("\r\n");
                }
                text.Append("END:VCARD\r\n");
            }
            return text.ToString();
        }

        private static string VCardValue(string value)
        {
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace(",", "\\,").Replace(";", "\\;").Replace("\r", "").Replace("\n", "\\n");
        }

        private static string CallsText(IEnumerable<CallHistoryInfoWrapper> calls)
        {
            var text = new StringBuilder("Name,Number,Type,Time,Duration\r\n");
            foreach (CallHistoryInfoWrapper call in calls)
            {
                text.Append(CsvValue(call.PhoneName)).Append(',')
                    .Append(CsvValue(call.PhoneNumber)).Append(',')
                    .Append(CsvValue(call.CallType)).Append(',')
                    .Append(call.Time.ToString("yyyy-MM-dd HH:mm:ss")).Append(',')
                    .Append(CsvValue(call.Duration)).Append("\r\n");
            }
            return text.ToString();
        }

        private static string CsvValue(string value)
        {
            value = value ?? string.Empty;
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
            {
                return value;
            }
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// For each conversation a heading with name and number, then one line per message:
        /// time, "Me" or the other side, text.
        /// </summary>
        private static string ConversationsText(IEnumerable<MessagesInfoWrapper> conversations)
        {
            var text = new StringBuilder();
            foreach (MessagesInfoWrapper conversation in conversations)
            {
                text.Append("== ").Append(conversation.Name);
                if (conversation.Name != conversation.PhoneNumber)
                {
                    text.Append(" (").Append(conversation.PhoneNumber).Append(')');
                }
                text.Append(conversation.IsDeleted ? " [deleted]" : string.Empty).AppendLine(" ==");
                foreach (MessageContentWrapper content in conversation.ContentList)
                {
                    text.Append(content.Time.ToString("yyyy-MM-dd HH:mm:ss")).Append("  ")
                        .Append(content.Port == MessagePort.TO ? "Me" : conversation.Name).Append(": ")
                        .AppendLine(content.Content);
                }
                text.AppendLine();
            }
            return text.ToString();
        }
    }
}
