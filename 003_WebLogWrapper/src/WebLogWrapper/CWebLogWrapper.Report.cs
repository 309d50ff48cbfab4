namespace WebLogWrapper
{
    public partial class CWebLogWrapper
    {
        // Held around every call into the native object: the message loop and the callers of
        // WriteWebLog reach it from different threads.
        private readonly object m_SendLock = new object();

        /// <summary>
        /// Sends one usage record at once, without the queue. Returns 0 when it was sent, and -1
        /// once Shutdown has run or when the native object cannot be set up.
        /// </summary>
        public unsafe int WriteWebLog(WebLogInfo info)
        {
            lock (this.m_SendLock)
            {
                if (this.m_Terminate || !this.InitWebLog())
                {
                    return -1;
                }
                return this.m_pWebLog->WebLog(info.OP_ID, info.Product_ID, info.Language_ID, info.Site_ID, info.Version, info.Activity_ID, info.Version_ID, info.Reg_Email, info.Param);
            }
        }

        /// <summary>
        /// Sends one queued event with the user's GUID. Returns 0 when it was sent; anything else
        /// makes MessageLoop queue it again.
        /// </summary>
        private unsafe int GAReportInternal(ref GAInfo info)
        {
            lock (this.m_SendLock)
            {
                if (!this.InitWebLog())
                {
                    return -1;
                }
                return this.m_pWebLog->GAReport(info.ID, info.Name, info.Version, this.m_UserGUID, info.Category, info.Action, info.Lable, info.Dimension);
            }
        }

        /// <summary>
        /// On first use asks the native object for the user's GUID and ID, which GetUserGuid and
        /// GetUserID return from then on. False when there is no native object or it fails.
        /// </summary>
        private unsafe bool InitWebLog()
        {
            if (!this.m_InitFlag)
            {
                if (this.m_pWebLog == null)
                {
                    return false;
                }
                string userGuid;
                string userID;
                if (this.m_pWebLog->Init(out userGuid, out userID) != 0)
                {
                    return false;
                }
                this.m_UserGUID = userGuid;
                this.m_UserID = userID;
                this.m_InitFlag = true;
            }
            return true;
        }
    }
}
