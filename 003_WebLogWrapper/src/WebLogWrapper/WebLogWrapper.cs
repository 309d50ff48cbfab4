namespace WebLogWrapper
{
    /// <summary>
    /// One usage-log record; every setter stores the value unchecked, so null strings and zero ids
    /// are kept as given.
    /// </summary>
    public class WebLogInfo
    {
        private int op_id;
        private int product_id;
        private int language_id;
        private int site_id;
        private string version;
        private int activity_id;
        private int version_id;

        private string reg_email;
        private string param;	

        public int OP_ID
        {
            //user operator ID
            get { return op_id; }
            set { op_id = value; }
        }

        public int Product_ID
        {
            //product ID
            get { return product_id; }
            set { product_id = value; }
        }

        public int Language_ID
        {
            //language ID
            get { return language_id; }
            set { language_id = value; }
        }

        public int Site_ID
        {
            //Web site language ID
            get { return site_id; }
            set { site_id = value; }
        }

        public string Version
        {
            //company version
            get { return version; }
            set { version = value; }
        }	

        public int Activity_ID
        {
            //Activity ID
            get { return activity_id; }
            set { activity_id = value; }
        }
        /// <summary>
        /// Version_ID is separate from the Version string, and neither one is ever filled in from
        /// the other.
        /// </summary>
        public int Version_ID
        {
            //Version ID
            get { return version_id; }
            set { version_id = value; }
        }	

        public string Reg_Email
        {
            //user email
            get { return reg_email; }
            set { reg_email = value; }
        }

        
        /// <summary>
        /// Free-form value sent with the record; its meaning depends on the activity code.
        /// </summary>
        public string Param
        {
            // Parameter which need to save
            get { return param; }
            set { param = value; }
        }   
    } 


    /// <summary>
    /// Each value is cast to an int and stored in WebLogInfo.OP_ID, so a number once in use
    /// must keep its meaning; renumbering a member breaks any log reader that matches on the old
    /// code.
    /// </summary>
    public enum UserOperation
    {
        /// <summary>
        /// The codes go up in groups: 100xx for account and purchase, 102xx for program lifetime,
        /// 123xx for the phone link, 124xx for preview and 125xx for export.
        /// </summary>
        USER_OPERATION_REGIST                  =10000,           //user regiester success      

        USER_OPERATION_BUY                     =10012,           //buy product success

        USER_OPERATION_CLICK_BUY               =10013,           //user click buy button

        USER_OPERATION_STARTUP                 =10201,           //user start program success

        USER_OPERATION_EXIT                    =10202,           //exit program normally

        USER_OPERATION_CONNECT_SUCCESS         =12301,           //connect phone success

        USER_OPERATION_SCAN_DEVICE             =12320, 	         //user scan device

        USER_OPERATION_ROOT_STATUS             =12321,           //root status

        /// <summary>
        /// A preview code and its export code share the last two digits, so 12401 and 12501 are
        /// both call logs; a new data type should take the same suffix in both ranges.
        /// </summary>
        USER_OPERATION_PREVIEEW_CALL           =12401,           // preview Call log

        USER_OPERATION_PREVIEEW_CONTACTS       =12402,           // preview Contacts

        USER_OPERATION_PREVIEEW_MESSAGE        =12403,           // preview SMS

        USER_OPERATION_PREVIEEW_MESSAGE_ATC    =12404,           // preview SMS attachment

        USER_OPERATION_PREVIEEW_PICTURES       =12411,           // preview pictures


        /// <summary>
        /// The gaps in the numbering, such as 12412 to 12414, are unused, and a code added there
        /// keeps the order of its group.
        /// </summary>
        USER_OPERATION_PREVIEEW_WHATSAPP       =12415,           // preview WhapsApp

        USER_OPERATION_PREVIEEW_WHATSAPP_ATC   =12416,           // preview WhapsApp attachment

        USER_OPERATION_PREVIEEW_DOCUMENT       =12420,           // preview Document

        USER_OPERATION_PREVIEEW_VIDEOS         =12429,           // preview video

        USER_OPERATION_PREVIEEW_MUSIC          =12430,           // preview music

        USER_OPERATION_OUTPUT_CALL             =12501,           // exporting call logs

        USER_OPERATION_OUTPUT_CONTACTS         =12502,           // exporting Contacts

        USER_OPERATION_OUTPUT_MESSAGES         =12503,           // exporting SMS

        USER_OPERATION_OUTPUT_MESSAGES_ATC     =12504,           // exporting SMS attachment to export address

        USER_OPERATION_OUTPUT_PICTURE          =12511,           // exporting pictures


        USER_OPERATION_OUTPUT_WHATSAPP         =12515,           // exporting WhatsApp 

        USER_OPERATION_OUTPUT_WHATSAPP_ATC     =12516,           // exporting WhatsApp attachment

        USER_OPERATION_OUTPUT_DOCUMENT         =12520,           // exporting Document to export address

        USER_OPERATION_OUTPUT_VIDEO            =12529,           // exporting video to export address

        USER_OPERATION_OUTPUT_MUSIC            =12530            // exporting music to export address
    }

}
