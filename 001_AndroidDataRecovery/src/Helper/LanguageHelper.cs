/*
 * Manages the UI languages. LoadLanguageFile turns each subfolder named after a specific culture
 * into a LanguageInfo holding its string dictionary, URL dictionary and image, then picks the
 * current language from a stored registry code or the system UI culture. ChangeLanguage copies a
 * language's strings over the application's merged en-US dictionary so resource-bound text updates
 * in place, stores its two-letter code in the registry and raises ChangeLanguageEvent. GetString,
 * GetUrl and FindKey read the current language and fall back to their argument. LoadLanguageFile
 * must run first, because the constructor leaves CurrentLanguage without culture or resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Globalization;
using System.IO;
using Microsoft.Win32;
using Peldabex.Util;
namespace Android_Data_Recovery.Helper
{
    /// <summary>
    /// 自定义语言
    /// </summary>
    public class LanguageInfo
    {
        /// <summary>
        /// 是否为当前语言
        /// </summary>
        public bool IsCurrentLanguage { get; set; }

        /// <summary>
        /// 自定义语言名
        /// </summary>
        public string CustomName { get; set; }

        /// <summary>
        /// 语言区域
        /// </summary>
        public CultureInfo LanguageCulture { get; set; }

        /// <summary>
        /// Points at the culture-named .png file beside the language's XAML files; LoadLanguageFile
        /// sets it.
        /// </summary>
        public System.Uri LanguageImage { get; set; }

        /// <summary>
        /// 语言资源字典
        /// </summary>
        public ResourceDictionary LanguageResource { get; set; }

        /// <summary>
        /// Loaded from the culture's -URL.xaml file. It is read only through GetUrl and is not
        /// copied into the application resources by ChangeLanguage.
        /// </summary>
        public ResourceDictionary UrlResource { get; set; }
    }

    /// <summary>
    /// 语言变换事件句柄
    /// </summary>
    public delegate void ChangeLanguageEventHandle(Object sender, EventArgs eventArgs);

    /// <summary>
    /// 多语言处理
    /// </summary>
    public class LanguageHelper : IDisposable, ILocalization
    {
        private static readonly object _lock = new object();

        private static LanguageHelper Instance=null;

        /// <summary>
        /// 当前语言信息
        /// </summary>
        public LanguageInfo CurrentLanguage { get; set; }

        /// <summary>
        /// These are the en-US dictionaries already merged into Application.Current.Resources, each
        /// found by its exact pack URI. defaultResource is the dictionary whose entries
        /// ChangeLanguage overwrites. A field stays null if no merged dictionary has its URI.
        /// </summary>
        private ResourceDictionary defaultResource;
        private ResourceDictionary defaultUrl;

        /// <summary>
        /// 语言变换事件
        /// </summary>
        public event ChangeLanguageEventHandle ChangeLanguageEvent;

        /// <summary>
        /// 软件支持的语言列表
        /// </summary>
        public List<LanguageInfo> LanguageInfos
        {
            get
            {
                return languageInfos;
            }
        }
        /// <summary>
        /// Filled only by LoadLanguageFile, which appends without clearing, so a second call adds
        /// duplicate entries. Dispose empties it.
        /// </summary>
        private List<LanguageInfo> languageInfos = new List<LanguageInfo>();

        private LanguageHelper()
        {
            // An empty placeholder, so that ChangeLanguage can reset IsCurrentLanguage on the
            // previous value even before a real language is chosen.
            CurrentLanguage = new LanguageInfo();
            
            // Needs Application.Current, so the first GetInstance call must come from inside a
            // running WPF application.
            defaultResource = Application.Current.Resources.MergedDictionaries.
                        FirstOrDefault(p => p.Source.OriginalString == "pack://application:,,,/Android Data Recovery;component/Languages/en-US/en-US.xaml");

          

            defaultUrl = Application.Current.Resources.MergedDictionaries.
                      FirstOrDefault(p => p.Source.OriginalString == "pack://application:,,,/Android Data Recovery;component/Languages/en-US/en-US-URL.xaml");

            languageInfos =new List<LanguageInfo>();
        }




        /// <summary>
        /// 克隆指定资源集合（如果集合中有重复的资源，以指定克隆集合为主）
        /// </summary>
        /// <param name="newRd"></param>
        /// <param name="oldRd"></param>
        [System.Security.SecurityCritical]
        private void ApplyResourceDictionary(ResourceDictionary newRd, ResourceDictionary oldRd)
        {
            // BeginInit and EndInit bracket the edits so the dictionary is updated as one batch.
            // Each key is removed before it is added, because Add rejects an existing key. Keys
            // found only in oldRd keep the value last written, which is the English text until
            // another language overwrites it.
            oldRd.BeginInit();
            foreach (DictionaryEntry entry in newRd)
            {
                if (oldRd.Contains(entry.Key))
                    oldRd.Remove(entry.Key);
                oldRd.Add(entry.Key, entry.Value);
            }
            oldRd.EndInit();
        }

        /// <summary>
        /// 得到语言管理实例
        /// </summary>
        /// <returns></returns>
        public static LanguageHelper GetInstance()
        {
            if (Instance == null)
            {
                lock (_lock)
                {
                    if (Instance == null)
                    {
                        Instance = new LanguageHelper();
                    }
                }
            }

            return Instance;
        }

        /// <summary>
        /// 改变语言
        /// </summary>
        /// <param name="lcid"></param>
        public void ChangeLanguage(int lcid)
        {
            // An lcid with no loaded language, such as a stored code whose folder is gone, falls
            // back to the first loaded language.
            CurrentLanguage.IsCurrentLanguage = false;
            CurrentLanguage = LanguageInfos.Find(p => p.LanguageCulture.LCID == lcid) ?? LanguageInfos.FirstOrDefault();
            CurrentLanguage.IsCurrentLanguage = true;
            try
            {
                // A failure here, for example when defaultResource is null, is swallowed. The
                // registry write and the event still happen afterwards.
                ApplyResourceDictionary(CurrentLanguage.LanguageResource, defaultResource);
               
            }
            catch (Exception)
            {

            }
            string strLanguage = "";
            // The code comes from the requested lcid, not from the language actually chosen. Every
            // unlisted lcid is stored as pt; for example, 1046 stores pt and 1049 stores ru.
            if (lcid == 1033)
                strLanguage = "en";
            else if (lcid == 1041)
                strLanguage = "ja";
            else if (lcid == 1031)
                strLanguage = "de";
            else if (lcid == 1036)
                strLanguage = "fr";
            else if (lcid == 1049)
                strLanguage = "ru";
            else if (lcid == 3082)
                strLanguage = "es";
            else
                strLanguage = "pt";

            // Written under HKEY_LOCAL_MACHINE. LoadLanguageFile reads this same value back on the
            // next start to restore the choice.
            RegistryHelper.SetRegistryData(Registry.LocalMachine, "SoftWare\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{PeldabexUltDataforAndroid}_is1", "Inno Setup: Language", strLanguage);
           
            //如果事件中有值，那么触发事件
            if (ChangeLanguageEvent != null)
            {
                // Raised after the resource copy, so handlers already see the new strings through
                // GetString.
                ChangeLanguageEvent.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// 从Key得到完善的Value
        /// </summary>
        /// <param name="resKey"></param>
        /// <returns></returns>
        public string GetString(string resKey)
        {
            // Reads the current language's own dictionary, not the merged application resources. A
            // missing key, or no loaded dictionary, returns resKey itself; for example,
            // GetString("btn_ok") with no such entry returns btn_ok.
            if (CurrentLanguage != null && CurrentLanguage.LanguageResource != null)
            {
                var result = (string)CurrentLanguage.LanguageResource[resKey];
                if (result != null)
                {
                    return result;
                }
                else
                    return resKey;
            }
            else
                return resKey;
        }

        /// <summary>
        /// 从Key得到完善的Value
        /// </summary>
        /// <param name="resKey"></param>
        /// <returns></returns>
        public string GetUrl(string resKey)
        {
            // Same fallback as GetString, but it reads the language's URL dictionary.
            if (CurrentLanguage != null && CurrentLanguage.UrlResource != null)
            {
                var result = (string)CurrentLanguage.UrlResource[resKey];
                if (result != null)
                {
                    return result;
                }
                else
                    return resKey;
            }
            else
                return resKey;
        }

        /// <summary>
        /// 得到当前语言名
        /// </summary>
        /// <returns></returns>
        public string GetCurrentLanguageName()
        {
            if (Instance != null)
            {
                // Goes through the static Instance rather than this object. It returns the culture
                // name, such as de-DE, or string.Empty when no instance was ever created.
                return Instance.CurrentLanguage.LanguageCulture.Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// 得到当前区域标识符
        /// </summary>
        /// <returns></returns>
        public int GetCurrentLCID()
        {
            if (Instance != null)
            {
                // Returns -1 only when no instance exists; otherwise it returns the LCID that
                // ChangeLanguage matches against.
                return Instance.CurrentLanguage.LanguageCulture.LCID;
            }

            return -1;
        }


        public void Dispose()
        {
            // Only empties the language list. CurrentLanguage and the merged application resources
            // stay as they are.
            languageInfos.Clear();
        }

        /// <summary>
        /// 加载文件
        /// </summary>
        /// <param name="folderPath"></param>
        public void LoadLanguageFile(string folderPath)
        {

            // All specific cultures are fetched once so that every folder name can be matched
            // against the same list.
            var cultureInfos = CultureInfo.GetCultures(CultureTypes.SpecificCultures).ToList();

            var sysLanguage = CultureInfo.InstalledUICulture.Name;

            string[] dirs = Directory.GetDirectories(folderPath);
            foreach (var item in dirs)
            {
                // A folder counts only when its name equals a specific culture name exactly and
                // case-sensitively, such as ja-JP. Neutral names such as ja, and any other
                // folders, are skipped.
                var culture = cultureInfos.Find(p => p.Name.Equals(Path.GetFileNameWithoutExtension(item)));

                if (culture != null)
                {
                    LanguageInfo languageInfo = new LanguageInfo();

                    languageInfo.LanguageCulture = culture;

                    languageInfo.LanguageResource = new ResourceDictionary();
                    // Setting Source loads the XAML at once. A missing or invalid culture file
                    // therefore throws here and leaves LoadLanguageFile, keeping only the
                    // languages added so far.
                    languageInfo.LanguageResource.Source = new System.Uri(Path.Combine(item, culture.Name + ".xaml"));

                    languageInfo.UrlResource = new ResourceDictionary();
                    languageInfo.UrlResource.Source = new System.Uri(Path.Combine(item, culture.Name + "-URL.xaml"));

                    languageInfo.LanguageImage = new System.Uri(Path.Combine(item, culture.Name + ".png"));

                    foreach (DictionaryEntry language in languageInfo.LanguageResource)
                    {
                        // The language_name entry supplies the display name; without it,
                        // CustomName stays null.
                        if (language.Key.Equals("language_name"))
                        {
                            languageInfo.CustomName = (string)language.Value;
                            break;
                        }
                    }

                    languageInfos.Add(languageInfo);
                }
            }



            if (LanguageInfos != null && LanguageInfos.Count > 0)
            {

                // An empty stored value means no choice was saved, so the system UI culture
                // decides, with the first loaded language as the fallback.
                string lang = RegistryHelper.GetRegistryData(Registry.LocalMachine, "SoftWare\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{PeldabexUltDataforAndroid}_is1", "Inno Setup: Language");
                
                if (string.IsNullOrEmpty(lang))
                {
                    var defaultLang = LanguageInfos.Find(p => p.LanguageCulture.Name.Equals(sysLanguage));

                    if (defaultLang != null)
                    {
                        // Assigned directly: no resources are applied and ChangeLanguageEvent is
                        // not raised.
                        CurrentLanguage = defaultLang;
                    }
                    else
                    {
                        CurrentLanguage = LanguageInfos.FirstOrDefault();
                    }
                    // Marked, so the language menu shows it as the current one.
                    CurrentLanguage.IsCurrentLanguage = true;
                }
                else
                {
                    // An unknown code leaves langid at 0, and CurrentLanguage stays the empty
                    // constructor value. A known code whose folder was not loaded gets the first
                    // loaded language in ChangeLanguage.
                    int langid = 0;
                    // The comparison ignores case, so EN and en both map to 1033. Each number is
                    // the LCID that ChangeLanguage compares with the loaded cultures.
                    if (lang.Equals("ja", StringComparison.OrdinalIgnoreCase))
                        langid = 1041;
                    else if (lang.Equals("en", StringComparison.OrdinalIgnoreCase))
                        langid = 1033;
                    else if (lang.Equals("de", StringComparison.OrdinalIgnoreCase))
                        langid = 1031;
                    else if (lang.Equals("fr", StringComparison.OrdinalIgnoreCase))
                        langid = 1036;
                    else if (lang.Equals("ru", StringComparison.OrdinalIgnoreCase))
                        langid = 1049;
                    else if (lang.Equals("es", StringComparison.OrdinalIgnoreCase))
                        langid = 3082;
                    else if (lang.Equals("pt", StringComparison.OrdinalIgnoreCase))
                        langid = 1046;

                    if (langid != 0)
                    {
                        ChangeLanguage(langid);
                    }
                }
            }
        }

        /// <summary>
        /// 根据资源的值查询资源的key值
        /// </summary>
        /// <param name="value">资源的值</param>
        /// <returns>资源的key值</returns>
        public string FindKey(string value)
        {
            //遍历查找key值
            if (CurrentLanguage != null && CurrentLanguage.LanguageResource != null)
            {
                foreach (var key in CurrentLanguage.LanguageResource.Keys)
                {
                    if (CurrentLanguage.LanguageResource[key].Equals(value))
                    {
                        return key.ToString();
                    }
                }
            }

            return value;
        }


    }
}
