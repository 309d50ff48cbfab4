/*
 * Static logging front end over two named log4net loggers: plain text goes to loginfo, and text
 * with an exception goes to logerror. SetConfig must be called once at startup, reading either the
 * application config or a given file, so both loggers get the appenders and levels defined there.
 */
using System;
using log4net;
using log4net.Config;
using System.IO;

namespace Android_Data_Recovery.Helper
{
    public class LogHelper
    {
        public static readonly log4net.ILog loginfo = log4net.LogManager.GetLogger("loginfo");
        public static readonly log4net.ILog logerror = log4net.LogManager.GetLogger("logerror");

        private static readonly object _lock = new object();
        /// <summary>
        /// 单例
        /// </summary>
        private static LogHelper Instance;

        private LogHelper()
        { }
        /// <summary>
        /// 得到静态对象
        /// </summary>
        /// <returns></returns>
        public static LogHelper GetInstance()
        {
            // The singleton holds no state; every member is static and works without it.
            if (Instance == null)
            {
                lock (_lock)
                {
                    if (Instance==null)
                    {
                        Instance = new LogHelper();
                    }                    
                }
            }

            return Instance; 
        }


        /// <summary>  
        /// 设定日志配置信息  
        /// </summary>  
        public static void SetConfig()
        {
            XmlConfigurator.Configure();
        }


        /// <summary>  
        /// 读取配置信息  
        /// </summary>  
        /// <param name="configFile"></param>  
        public static void SetConfig(FileInfo configFile)
        {
            XmlConfigurator.Configure(configFile);
        }

        /// <summary>  
        /// 写Info调试日志信息  
        /// </summary>  
        public static void WriteLog(string info)
        {
            // The write is skipped when that logger's level is disabled in the configuration.
            if (loginfo.IsInfoEnabled)
            {
                loginfo.Info(info);
            }
        }

        public static void WriteLog(string info, Exception se)
        {
            if (logerror.IsErrorEnabled)
            {
                logerror.Error(info, se);
            }
        }

    }
}
