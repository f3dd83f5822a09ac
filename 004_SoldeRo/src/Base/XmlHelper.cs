/*
 * Reads and writes small XML settings files whose Info elements carry Name and Value attributes,
 * mostly inside a List root. Every method loads the file from disk, works on the in-memory
 * document and, for writers, saves it back, so no state is kept between calls and each call sees
 * the latest file. The getters build the system-info path from StaticConfig and route through
 * ReadInfo, while the play-file and delete-file methods keep ordered lists of entries named
 * Action. Missing files make readers return empty results and writers do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace SoldeRo.Base
{
    public class XmlHelper
    {
        /// <summary>
        /// XML信息读取
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public static string ReadInfo(string filePath, string nodeName)
        {
            // Stays empty when the file is missing, nodeName is empty or no Info entry has that
            // Name.
            string result = "";
            if (File.Exists(filePath))
            {

                if (nodeName != "")
                {
                    var doc = new XmlDocument();
                    doc.Load(filePath);
                    var root = doc.DocumentElement;
                    var node = doc.SelectSingleNode("List");
                    // GetElementsByTagName searches the whole document, not only the children of
                    // List. The loop does not stop at a match, so with duplicate Names the last
                    // one in document order wins: two SysName entries A then B return B.
                    foreach (XmlNode info in doc.GetElementsByTagName("Info"))
                    {
                        if (nodeName == info.Attributes["Name"].Value)
                        {
                            result = info.Attributes["Value"].Value;
                        }
                    }
                }
            }
            else
            {
                result = "";
            }
            return result;

        }


        /// <summary>
        /// XML读取所有info下的V
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public static List<string> ReadPlayFileInfo(string filePath, string nodeName)
        {
            // Unlike ReadInfo, every matching entry is kept, in document order. An empty list
            // means no file, an empty name or no match.
            List<string> list = new List<string>();
            if (File.Exists(filePath) && nodeName != "")
            {
                var doc = new XmlDocument();
                doc.Load(filePath);
                var root = doc.DocumentElement;
                var node = doc.SelectSingleNode("List");
                XmlNodeList xmlNodes = doc.GetElementsByTagName("Info");
                foreach (XmlNode info in xmlNodes)
                {
                    if (nodeName == info.Attributes["Name"].Value)
                    {
                        list.Add(info.Attributes["Value"].Value);

                    }
                }
            }
            return list;

        }
        /// <summary>
        /// XML信息面板信息写入
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="nodeName"></param>
        /// <param name="nodeValue"></param>
        public static void WritePlayFileInfo(string filePath, string nodeName, string nodeValue)
        {
            XmlDocument xmlDoc = null;
            // nodeName is only checked for being non-empty; the new entry below is always named
            // Action.
            if (File.Exists(filePath) && nodeName != "")
            {
                xmlDoc = new XmlDocument();
                xmlDoc.Load(filePath);
                var root = xmlDoc.DocumentElement;
                XmlNode node = xmlDoc.SelectSingleNode("List");
                XmlNodeList xmlNodes = xmlDoc.GetElementsByTagName("Info");
                // The list from GetElementsByTagName is live, so removing an item shifts the later
                // indexes; walking backwards keeps each remaining index valid. Duplicates are
                // matched by Value alone, whatever their Name, and they must be direct children of
                // List for RemoveChild to accept them.
                for (int i = xmlNodes.Count - 1; i >= 0; i--)
                {
                    var ele = xmlNodes.Item(i).Attributes.GetNamedItem("Value").Value;
                    if (ele.Equals(nodeValue))
                    {
                        node.RemoveChild(xmlNodes.Item(i)); //去掉移除重复
                    }
                }
                //10以上才移除
                if (xmlNodes.Count > 10)
                {
                    // The count is taken after duplicate removal, and the oldest child of List is
                    // dropped before the append. A list of 11 becomes 10 and then 11 again, while
                    // a list of 10 simply grows to 11; only one entry is dropped per call.
                    node.RemoveChild(node.ChildNodes[0]);
                }
                //新增action
                XmlElement AddItem = xmlDoc.CreateElement("Info");
                AddItem.SetAttribute("Name", "Action");
                AddItem.SetAttribute("Value", nodeValue);
                // Appending at the end keeps the newest value last, so writing an existing value
                // again moves it to the end instead of duplicating it.
                node.AppendChild(AddItem);
                xmlDoc.Save(filePath);
            }
        }

        /// <summary>
        /// XML删除面板信息
        /// </summary>
        public static void DeletePlayFileInfo(string filePath, string nodeName, string nodeValue)
        {
            XmlDocument xmlDoc = null;
            if (File.Exists(filePath) && nodeName != "")
            {
                xmlDoc = new XmlDocument();
                xmlDoc.Load(filePath);
                var root = xmlDoc.DocumentElement;
                XmlNode node = xmlDoc.SelectSingleNode("List");
                XmlNodeList xmlNodes = xmlDoc.GetElementsByTagName("Info");
                // Same backward removal by Value as WritePlayFileInfo, without the size limit or a
                // new entry; the file is saved even if nothing matched.
                for (int i = xmlNodes.Count - 1; i >= 0; i--)
                {
                    var ele = xmlNodes.Item(i).Attributes.GetNamedItem("Value").Value;
                    if (ele.Equals(nodeValue))
                    {
                        node.RemoveChild(xmlNodes.Item(i)); //去掉移除重复
                    }
                }
                xmlDoc.Save(filePath);
            }
        }
        /// <summary>
        /// XML节点更新
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="nodeName"></param>
        /// <param name="nodeValue"></param>
        public static void WriteInfo(string filePath, string nodeName, string nodeValue)
        {
            XmlDocument xmlDoc = null;
            if (File.Exists(filePath) && nodeName != "")
            {
                xmlDoc = new XmlDocument();
                xmlDoc.Load(filePath);
                var root = xmlDoc.DocumentElement;
                XmlNode node = xmlDoc.SelectSingleNode("List");
                // Only existing entries are changed, every one whose Name matches. If none
                // matches, no entry is created and the file is saved unchanged.
                foreach (XmlNode info in xmlDoc.GetElementsByTagName("Info"))
                {
                    if (nodeName == info.Attributes["Name"].Value)
                    {
                        info.Attributes["Value"].Value = nodeValue;
                    }
                }
                xmlDoc.Save(filePath);

            }
        }


        #region 获取系统信息
        /// <summary>
        /// 获取当前系统名称
        /// </summary>
        /// <returns></returns>
        public static string SysName()
        {
            // The path is APP_Path joined to SysInfo_File by plain string concatenation, so any
            // separator between them must come from those values. The result is empty when the
            // file or key is missing.
            return ReadInfo(StaticConfig.APP_Path + StaticConfig.config_Info.SysInfo_File, "SysName");
        }

        /// <summary>
        /// 获取当前系统接收方式
        /// </summary>
        /// <returns></returns>
        public static string PlayType()
        {
            return ReadInfo(StaticConfig.APP_Path + StaticConfig.config_Info.SysInfo_File, "PlayType");
        }

        /// <summary>
        /// 获取当前系统播放模式
        /// </summary>
        /// <returns></returns>
        public static string PlayMode()
        {
            return ReadInfo(StaticConfig.APP_Path + StaticConfig.config_Info.SysInfo_File, "PlayMode");
        }

        /// <summary>
        /// 获取当前系统播控文件模式
        /// </summary>
        /// <returns></returns>
        public static string PlayModeFile()
        {
            return ReadInfo(StaticConfig.APP_Path + StaticConfig.config_Info.SysInfo_File, "PlayModeFile");
        }
        /// <summary>
        /// 获取当前线扫间隔
        /// </summary>
        /// <returns></returns>

        public static string GetCurveTime()
        {
            return ReadInfo(StaticConfig.APP_Path + StaticConfig.config_Info.SysInfo_File, "CurveTime");
        }
        /// <summary>
        /// 获取当前服务器端口
        /// </summary>
        /// <returns></returns>
        public static string GetServerPort()
        {
            return ReadInfo(StaticConfig.APP_Path + StaticConfig.config_Info.SysInfo_File, "ServerPort");
        }

        /// <summary>
        /// 获取当前客户端端口
        /// </summary>
        /// <returns></returns>
        public static string GetClientPort()
        {
            return ReadInfo(StaticConfig.APP_Path + StaticConfig.config_Info.SysInfo_File, "ClientPort");
        }
        /// <summary>
        /// 获取当前亮度
        /// </summary>
        /// <returns></returns>
        public static int GetBrightness()
        {
            // int.Parse throws FormatException when ReadInfo returns empty, so the Brightness key
            // must exist and hold an integer.
            return int.Parse(ReadInfo(StaticConfig.APP_Path + StaticConfig.config_Info.SysInfo_File, "Brightness"));
        }
        /// <summary>
        /// 获取播控文件列表
        /// </summary>
        /// <returns></returns>
        public static List<string> GetPlayFiles()
        {
            // Reads the list kept by WritePlayFileInfo and DeletePlayFileInfo; only entries named
            // Action are returned.
            return XmlHelper.ReadPlayFileInfo(StaticConfig.APP_Path + StaticConfig.config_Info.PlayFiles_File, "Action");
        }

        /// <summary>
        /// 读取风机版本
        /// </summary>
        /// <returns></returns>
        public static string ReadFanVersion()
        {
            string result = "";
            try
            {
                var filepath = StaticConfig.APP_Path + StaticConfig.config_Info.SysInfo_File;

                if (File.Exists(filepath))
                {
                    var root =
                    System.Xml.Linq.XDocument.Load(filepath);
                    // Unlike the Info entries, the fan version is the text of an RMON element
                    // directly under a List root. If List or RMON is absent, Element returns null,
                    // the Value access throws, and the catch logs it and returns empty.
                    var info = root.Element("List").Element("RMON");

                    result = info.Value;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message);
            }
            return result;
        }


        /// <summary>
        /// 读取OTA版本
        /// </summary>
        /// <returns></returns>
        public static string ReadOTAVersion()
        {
            string result = "";
            try
            {
                var filepath = StaticConfig.APP_Path + StaticConfig.config_Info.SysInfo_File;

                if (File.Exists(filepath))
                {
                    var root =
                    System.Xml.Linq.XDocument.Load(filepath);
                    // Same layout as ReadFanVersion, but reads the text of the OTA element.
                    var info = root.Element("List").Element("OTA");

                    result = info.Value;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message);
            }
            return result;
        }
        #endregion

        #region 节目节点信息
        /// <summary>
        /// 删除节点信息
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="nodeValue"></param>
        public static void WriteDeleteFile(string filePath, string nodeValue)
        {
            if (!File.Exists(filePath))
                return;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(filePath);
                var root = xmlDoc.DocumentElement;
                var node = xmlDoc.SelectSingleNode("List");

                // Appends without removing duplicates or limiting the count, unlike
                // WritePlayFileInfo.
                XmlElement addItem = xmlDoc.CreateElement("Info");
                addItem.SetAttribute("Name", "Action");
                addItem.SetAttribute("Value", nodeValue);
                node.AppendChild(addItem);
                xmlDoc.Save(filePath);
            }
            catch (Exception ex)
            {
                // nameof yields only the last member name, DeleteFilePlay, which becomes the log
                // prefix.
                LogHelper.Error($"{nameof(StaticConfig.config_Info.DeleteFilePlay)}:{ex.Message}", ex);
            }
        }

        /// <summary>
        /// 读取所有节点信息
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static List<string> GetDeleteFileList(string filePath)
        {
            var result = new List<string>();
            try
            {
                if (File.Exists(filePath))
                {
                    var doc = new XmlDocument();
                    doc.Load(filePath);
                    var node = doc.SelectSingleNode("List");
                    XmlNodeList tuples = doc.GetElementsByTagName("Info");
                    foreach (XmlNode info in tuples)
                    {
                        // Takes the Value of every Info entry whatever its Name, so this returns
                        // what WriteDeleteFile appended plus any other Info entries in the file.
                        result.Add(info.Attributes["Value"].Value);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                LogHelper.Error("读取节点信息失败:" + ex.Message, ex);
                return result;
            }

        }
        /// <summary>
        /// 清除节点信息
        /// </summary>
        /// <param name="filePath"></param>
        public static void ClearNodes(string filePath, string rootNode)
        {
            if (!File.Exists(filePath))
                return;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(filePath);
                var root = xmlDoc.DocumentElement;
                // rootNode is an XPath evaluated from the document; for example, List selects a
                // root element named List. RemoveAll drops its children and its attributes but
                // keeps the element itself. A missing node gives null, and the resulting exception
                // is logged.
                var node = xmlDoc.SelectSingleNode(rootNode);
                node.RemoveAll();
                xmlDoc.Save(filePath);
            }
            catch (Exception ex)
            {
                LogHelper.Error($"{nameof(StaticConfig.config_Info.ClearFilePlay)}:{ex.Message}", ex);
            }
        }
        #endregion

        #region 重启设置
        /// <summary>
        /// 获取无CPU温度重启时间
        /// </summary>
        /// <returns></returns>
        public static int GetNoCpuWenDuRestart()
        {
            // Parsed with int.Parse like GetBrightness, so the key must be present and numeric.
            return int.Parse(ReadInfo(StaticConfig.APP_Path + StaticConfig.config_Info.SysInfo_File, "NoCpuWenDuRestart"));
        }

        /// <summary>
        /// 获取掉线重启时间
        /// </summary>
        /// <returns></returns>
        public static int GetNotConnectionRestart()
        {
            return int.Parse(ReadInfo(StaticConfig.APP_Path + StaticConfig.config_Info.SysInfo_File, "NotConnectionRestart"));
        }

        /// <summary>
        /// 获取是否开启重启
        /// </summary>
        /// <returns></returns>
        public static bool GetAutoRestart()
        {
            // Lowercased before the comparison, so True or TRUE also count. A missing file or key
            // gives empty text and therefore false.
            return ReadInfo(StaticConfig.APP_Path + StaticConfig.config_Info.SysInfo_File, "AutoRestart").ToLower().Equals("true");
        }


        #endregion
    }
}
