/*
 * Forwards usage reports and system queries to the shared CWebLogWrapper instance, adding stored
 * report parameters. GetInstance returns one shared object built with the parameterless
 * constructor. GAReport sends whatever SetWeblogPara and SetDimension last stored, and empty
 * strings until then. The seven-argument constructor fills a separate set of fields, of which only
 * ProductID is read, through GetProductID.
 */
using Android_Data_Recovery.Helper;
using System;
using WebLogWrapper;

namespace Android_Data_Recovery.Managers
{
   public class WebLogService : IWebLogService, IDisposable
    {
        static readonly object locker = new object();
       private static  WebLogService service;

        public static WebLogService GetInstance()
        {
            // The lock is taken on every call, not only on the first.
            lock(locker)
            {
                if(service==null)
                {
                    service=new WebLogService();
                }
            }

            return service;

        }
        
        string Email = string.Empty;
        string Version = string.Empty;
        int VersionID = 0;
        int ActivityID = 0;
        int SiteID = 0;
        int LanguageID = 0;
        int ProductID = 0;
        string ProductName = string.Empty;
        string FollowId = string.Empty;
        string Dimension = string.Empty;
        public WebLogService()
        {
        }

        public void SetWeblogPara(string followId, string productName, string version, string dimension)
        {

            FollowId = followId;
            ProductName = productName;
            Version = version;
            Dimension = dimension;
        }


        /// <summary>
        /// Changes only the dimension sent with later GAReport calls.
        /// </summary>
        public void SetDimension(string dimension)
        {
            Dimension = dimension;
        }
        public WebLogService(string email, int versionID, int activityID, string version, int siteID, int languageID, int productID)
        {
            Email = email;
            VersionID = versionID;
            ActivityID = activityID;
            Version = version;
            SiteID = siteID;
            LanguageID = languageID;
            ProductID = productID;
        }


        /// <summary>
        /// Returns zero for the instance from GetInstance, since only the seven-argument
        /// constructor sets it.
        /// </summary>
        public int GetProductID()
        {
            return ProductID;
        }


       public string GetUserGUID()
       {
           return  CWebLogWrapper.GetInstance().GetUserGuid();
       }

       public string GetUserID()
       {
           return CWebLogWrapper.GetInstance().GetUserID();
       }

        public void GAReport(GA.Category category, GA.Action action, string result_lable)
        {
            // Category and action are sent as their enum member names; a value with no defined
            // member gives null from Enum.GetName.
            CWebLogWrapper.GetInstance().GAReport(FollowId, ProductName, Version, System.Enum.GetName(typeof(GA.Category), category), System.Enum.GetName(typeof(GA.Action), action), result_lable, Dimension);
        }
       
       
      public void Dispose()
      {
          // Disposes the wrapper's shared instance, which every method here uses, not just this
          // object.
          CWebLogWrapper.GetInstance().Dispose();
      }

      public string GetSysLanguage()
      {
          return CWebLogWrapper.GetInstance().GetLanguageInfo();
      }

      public string GetSysInfo()
      {
          return CWebLogWrapper.GetInstance().GetPCInfo();
      }
    }
}
