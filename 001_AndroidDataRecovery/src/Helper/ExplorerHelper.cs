/*
 * Static file-system helpers for a folder browser. They classify a path as file or folder, create
 * a folder with an optional wipe, list a folder's direct children through filters, and delete a
 * path. IsDir is the shared check that the listing and delete methods use to choose their branch.
 * Each method turns any failure into a new plain Exception whose message joins a prefix, the path
 * and the original message. Callers therefore get only text, not the original exception type.
 */
using System;
using System.Collections.Generic;
using System.IO;
namespace Android_Data_Recovery.Helper
{
    /// <summary>
    /// 资源管理器帮助类
    /// </summary>
    class ExplorerHelper
    {
        /// <summary>
        /// 是否是文件夹类
        /// </summary>
        /// <param name="filepath">文件目录</param>
        /// <returns></returns>
        public static bool? IsDir(string filepath)
        {
            try
            {
                var fileInfo = new FileInfo(filepath);
                if (fileInfo == null)
                    return null;

                // Only the Directory flag decides the answer. The attributes come from the entry
                // at filepath itself, so a folder path reports true even though a FileInfo was
                // built for it.
                if ((fileInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw new Exception("获取" + filepath + "的信息失败:" + ex.Message);
            }
        }
        /// <summary>
        /// 新建文件夹
        /// </summary>
        /// <param name="directoryPath">新建文件夹的路径</param>
        /// <param name="writeable">如果已经存在同名文件夹，true表示删除再新建，false表示不新建，返回false</param>
        public static void CreateDirectory(string directoryPath, bool writeable)
        {
            try
            {
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }
                else
                {
                    // With writeable true, an existing folder is deleted recursively with all its
                    // contents, then recreated empty. With false, an existing folder is left as it
                    // is and nothing is reported to the caller.
                    if (writeable)
                    {
                        Directory.Delete(directoryPath, true);
                        Directory.CreateDirectory(directoryPath);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("创建文件夹" + directoryPath + "失败:" + ex.Message);
            }
        }

        /// <summary>
        /// 文件夹下所有子文件和子文件夹
        /// </summary>
        /// <param name="directoryPath">文件夹路径</param>
        /// <param name="isGetDirectoryItems">是否获取文件夹</param>
        /// <param name="isGetFileItems">是否获取文件</param>
        /// <param name="isGetHiddenItems">是否获取隐藏项</param>
        /// <returns></returns>
        public static List<FileSystemInfo> GetDirectoryChildrenItems(string directoryPath, bool isGetDirectoryItems, bool isGetFileItems, bool isGetHiddenItems)
        {
            try
            {
                List<FileSystemInfo> items = new List<FileSystemInfo>();

                // A path that is not a folder yields an empty list rather than an error.
                if (IsDir(directoryPath) == true)
                {
                    var dirInfo = new DirectoryInfo(directoryPath);

                    // Folders are added before files, so the list holds all matching subfolders
                    // followed by all matching files. Only direct children are included, never
                    // deeper levels.
                    if (isGetDirectoryItems)
                    {
                        if (isGetHiddenItems)
                        {
                            items.AddRange(dirInfo.GetDirectories());
                        }
                        else
                        {
                            foreach (var item in dirInfo.GetDirectories())
                            {
                                // Hidden items are skipped only when isGetHiddenItems is false.
                                // The test uses each child's own Hidden attribute, so a visible
                                // child of a hidden folder is not affected.
                                if ((item.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                                    continue;
                                items.Add(item);
                            }
                        }
                    }
                    if (isGetFileItems)
                    {
                        if (isGetHiddenItems)
                        {
                            items.AddRange(dirInfo.GetFiles());
                        }
                        else
                        {
                            foreach (var item in dirInfo.GetFiles())
                            {
                                if ((item.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                                    continue;
                                items.Add(item);
                            }
                        }
                    }
                }
                return items;
            }
            catch (Exception ex)
            {
                throw new Exception("获取文件夹" + directoryPath + "的子项失败：" + ex.Message);
            }
        }

        /// <summary>
        /// 删除文件或文件夹（彻底删除）
        /// </summary>
        /// <param name="itemPath">文件或文件夹路径</param>
        public static void DeleteItem(string itemPath)
        {
            try
            {
                bool? isdir = IsDir(itemPath);
                // A folder is removed recursively with everything beneath it. A file is deleted
                // directly through File.Delete.
                if (isdir == true)
                {
                    Directory.Delete(itemPath, true);
                }
                else if (isdir == false)
                {
                    File.Delete(itemPath);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("删除" + itemPath + "失败:" + ex.Message);
            }
        }


        
    }
}
