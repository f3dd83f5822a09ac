/*
 * Reads and writes flat settings stored as "sys" elements with "key" and "value" attributes under
 * a "System" root, loading the whole file with XmlDocument on every call and saving it back after
 * edits. The general readers and writers take a path. The small accessors build their path from
 * CommLib.APP_Path plus a configured file name and ask ReadInfo for one key, so a missing file or
 * key comes back as an empty string. The play-file methods treat "Files" entries as an ordered
 * list matched by value. The two version readers use XDocument on a separate update file.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Windows;
using System.Xml.Linq;

using System.Xml;

using DaemonService;

namespace Base
{
    /// <summary>
    /// All members are static and share no state. Each call reloads the file, so one method sees
    /// another's edits only after that method has saved.
    /// </summary>
    public class XmlHelper
    {
        /// <summary>
        /// 读取xml文件中的信息
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="nodeName">节点名称</param>
        /// <returns></returns>
        public static string ReadInfo(string filePath, string nodeName)
        {
            string info = "";

            // A null nodeName passes this guard but never equals a key, so it also gives an empty
            // string. Without a catch here, load errors reach the caller.
            if (File.Exists(filePath) && nodeName != "")
            {
                XmlDocument xmlFile = new XmlDocument();
                xmlFile.Load(filePath);
                XmlNode xmlRoot = xmlFile.DocumentElement;
                XmlNode xmlNode = xmlFile.SelectSingleNode("System");
                XmlNodeList xmlNodelist = xmlFile.GetElementsByTagName("sys");

                // The loop does not stop at the first match, so the last match wins: with key "A"
                // holding "1" and then "2", the result is "2".
                foreach (XmlNode info1 in xmlNodelist)
                {
                    // Every sys element needs both attributes; the indexer gives null for a
                    // missing one, and reading Value from it throws.
                    if (nodeName == info1.Attributes["key"].Value)
                    {
                        info = info1.Attributes["value"].Value;
                    }
                }
            }

            return info;
        }

        /// <summary>
        /// 读取xml文件中的信息
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="nodeName">节点名称</param>
        /// <returns></returns>
        public static List<string> ReadPlayFileInfo(string filePath, string nodeName)
        {
            List<string> list = new List<string>();
            if (File.Exists(filePath) && nodeName != "")
            {
                XmlDocument xmlFile = new XmlDocument();
                xmlFile.Load(filePath);
                XmlNode xmlRoot = xmlFile.DocumentElement;
                XmlNode xmlNode = xmlFile.SelectSingleNode("System");
                XmlNodeList xmlNodelist = xmlFile.GetElementsByTagName("sys");

                // Unlike ReadInfo, every match is kept in document order, which is the order
                // WritePlayFileInfo appends in.
                foreach (XmlNode info1 in xmlNodelist)
                {
                    if (nodeName == info1.Attributes["key"].Value)
                    {
                        list.Add(info1.Attributes["value"].Value);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// 写入单个配置信息的元素到xml文件中
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="nodeName">节点名称</param>
        /// <param name="nodeValue">节点值</param>
        public static void WritePlayFileInfo(string filePath, string nodeName, string nodeValue)
        {
            // nodeName only gates the call; the written key is fixed and the matching below
            // ignores keys.
            if (File.Exists(filePath) && nodeName != "")
            {
                XmlDocument xmlFile = new XmlDocument();
                xmlFile.Load(filePath);
                XmlNode xmlRoot = xmlFile.DocumentElement;
                XmlNode xmlNode = xmlFile.SelectSingleNode("System");
                XmlNodeList xmlNodelist = xmlFile.GetElementsByTagName("sys");

                // Walks backward because the tag list is live and shrinks on removal; going from
                // the end keeps the unvisited indices valid. Any entry whose value equals
                // nodeValue is removed, whatever its key, so writing a value moves it to the end
                // rather than duplicating it: with a, b, c stored, writing b leaves a, c, b.
                for (int i = xmlNodelist.Count - 1; i >= 0; i--)
                {
                    XmlNode node = xmlNodelist.Item(i);
                    XmlAttributeCollection att = node.Attributes;
                    if (att.GetNamedItem("value").Value == nodeValue)
                    {
                        // RemoveChild is called on the System node, so each matched sys element
                        // must be its direct child.
                        xmlNode.RemoveChild(node);
                    }
                }

                //判断集合大小
                if (xmlNodelist.Count > 10)
                {
                    //删除第一个节点
                    xmlNode.RemoveChild(xmlNode.ChildNodes[0]);
                }



                // The size check above reads the live list after the removals. With 11 "sys"
                // entries left, the first child is dropped and this append brings the count back
                // to 11. The new element is a "sys" entry whose key is always "Files", which is
                // the key GetPlayFiles reads back.
                XmlElement xmlElem = xmlFile.CreateElement("sys", null);
                xmlElem.SetAttribute("key", "Files");
                xmlElem.SetAttribute("value", nodeValue);
                xmlNode.AppendChild(xmlElem);

                xmlFile.Save(filePath);
            }
        }

        /// <summary>
        /// 删除信息
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="nodeName">节点名称</param>
        /// <param name="nodeValue">节点值</param>
        public static void DeletePlayFileInfo(string filePath, string nodeName, string nodeValue)
        {
            // Removes by value the same way as WritePlayFileInfo but without the append or the
            // cap; the file is saved even when nothing matched.
            if (File.Exists(filePath) && nodeName != "")
            {
                XmlDocument xmlFile = new XmlDocument();
                xmlFile.Load(filePath);
                XmlNode xmlRoot = xmlFile.DocumentElement;
                XmlNode xmlNode = xmlFile.SelectSingleNode("System");
                XmlNodeList xmlNodelist = xmlFile.GetElementsByTagName("sys");

                for (int i = xmlNodelist.Count - 1; i >= 0; i--)
                {
                    XmlNode node = xmlNodelist.Item(i);
                    XmlAttributeCollection att = node.Attributes;
                    if (att.GetNamedItem("value").Value == nodeValue)
                    {
                        xmlNode.RemoveChild(node);
                    }
                }

                xmlFile.Save(filePath);//保存修改
            }
        }



        /// <summary>
        /// 写入单个配置信息的元素到xml文件中
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="nodeName">节点名称</param>
        /// <param name="nodeValue">节点值</param>
        public static void WriteInfo(string filePath, string nodeName, string nodeValue)
        {
            // Only rewrites existing entries: every sys whose key equals nodeName gets the new
            // value. A key not yet present is not added, though the file is still saved.
            if (File.Exists(filePath) && nodeName != "")
            {
                XmlDocument xmlFile = new XmlDocument();
                xmlFile.Load(filePath);
                XmlNode xmlRoot = xmlFile.DocumentElement;
                XmlNode xmlNode = xmlFile.SelectSingleNode("System");
                XmlNodeList xmlNodelist = xmlFile.GetElementsByTagName("sys");

                foreach (XmlNode info1 in xmlNodelist)
                {
                    if (nodeName == info1.Attributes["key"].Value)
                    {
                        info1.Attributes["value"].Value = nodeValue;
                    }
                }

                xmlFile.Save(filePath);//保存修改
            }
        }

        /// <summary>
        /// 获取系统名称
        /// </summary>
        /// <returns></returns>
        public static string SysName()
        {
            // These accessors join APP_Path and SysInfo_File by plain concatenation, so the
            // configured name must start with a separator, as the "/Assets/Xml/SysInfo.xml" set in
            // App.InitData does.
            return XmlHelper.ReadInfo(CommLibs.CommLib.APP_Path + CommLibs.CommLib.config_Info.SysInfo_File, "SysName");
        }

        /// <summary>
        /// 获取是否执行软件升级
        /// </summary>
        /// <returns></returns>
        public static string SoftwareUpdate()
        {
            return XmlHelper.ReadInfo(CommLibs.CommLib.APP_Path + CommLibs.CommLib.config_Info.SysInfo_File, "SoftwareUpdate");
        }

        /// <summary>
        /// 软件版本
        /// </summary>
        /// <returns></returns>
        public static string SoftwareVersion()
        {
            return XmlHelper.ReadInfo(CommLibs.CommLib.APP_Path + CommLibs.CommLib.config_Info.SysInfo_File, "SoftwareVersion");
        }

        /// <summary>
        /// 公司网站
        /// </summary>
        /// <returns></returns>
        public static string WebSiteUrl()
        {
            return XmlHelper.ReadInfo(CommLibs.CommLib.APP_Path + CommLibs.CommLib.config_Info.SysInfo_File, "WebSiteUrl");
        }

        /// <summary>
        /// 质保说明
        /// </summary>
        /// <returns></returns>
        public static string QualityAssurance()
        {
            return XmlHelper.ReadInfo(CommLibs.CommLib.APP_Path + CommLibs.CommLib.config_Info.SysInfo_File, "QualityAssurance");
        }

        /// <summary>
        /// 客服电话
        /// </summary>
        /// <returns></returns>
        public static string Telphone()
        {
            return XmlHelper.ReadInfo(CommLibs.CommLib.APP_Path + CommLibs.CommLib.config_Info.SysInfo_File, "Telphone");
        }

        /// <summary>
        /// Qr2码
        /// </summary>
        /// <returns></returns>
        public static string QrCode()
        {
            return XmlHelper.ReadInfo(CommLibs.CommLib.APP_Path + CommLibs.CommLib.config_Info.SysInfo_File, "QrCode");
        }

        /// <summary>
        /// 是否开启图片轮播
        /// </summary>
        /// <returns></returns>
        public static string IsCloseOrShow()
        {
            return XmlHelper.ReadInfo(CommLibs.CommLib.APP_Path + CommLibs.CommLib.config_Info.SysInfo_File, "IsCloseOrShow");
        }

        public static string PlayType()
        {
            return XmlHelper.ReadInfo(CommLibs.CommLib.APP_Path + CommLibs.CommLib.config_Info.SysInfo_File, "PlayType");
        }

        /// <summary>
        /// 播放文件类型
        /// </summary>
        public static string PlayMode()
        {
            return XmlHelper.ReadInfo(CommLibs.CommLib.APP_Path + CommLibs.CommLib.config_Info.SysInfo_File, "PlayMode");
        }

        public static string PlayModeFile()
        {
            return XmlHelper.ReadInfo(CommLibs.CommLib.APP_Path + CommLibs.CommLib.config_Info.SysInfo_File, "PlayModeFile");
        }

        public static string GetCurveTime()
        {
            return XmlHelper.ReadInfo(CommLibs.CommLib.APP_Path + CommLibs.CommLib.config_Info.SysInfo_File, "CurveTime");
        }

        /// <summary>
        /// 获取服务器端口
        /// </summary>
        /// <returns></returns>
        public static string GetServerPort()
        {
            string file = CommLibs.CommLib.APP_Path + CommLibs.CommLib.config_Info.SysInfo_File;

            if (!File.Exists(file))
            {
                // When the configured file is missing, this switches the shared SysInfo_File for
                // every later accessor, not just this call. The new location is not checked, and
                // ReadInfo gives an empty string if it is absent too.
                CommLibs.CommLib.config_Info.SysInfo_File = "/Xml/SysInfo.xml";
                file = CommLibs.CommLib.APP_Path + CommLibs.CommLib.config_Info.SysInfo_File;
            }

            return XmlHelper.ReadInfo(file, "ServerPort");
        }

        /// <summary>
        /// 获取客户端端口
        /// </summary>
        /// <returns></returns>
        public static string GetClientPort()
        {
            return XmlHelper.ReadInfo(CommLibs.CommLib.APP_Path + CommLibs.CommLib.config_Info.SysInfo_File, "ClientPort");
        }

        /// <summary>
        /// 获取系统保存的亮度值
        /// </summary>
        /// <returns></returns>
        public static int GetBrightness()
        {
            // A missing file or key yields an empty string, and int.Parse throws FormatException
            // on it instead of returning a default.
            return int.Parse(XmlHelper.ReadInfo(CommLibs.CommLib.APP_Path + CommLibs.CommLib.config_Info.SysInfo_File, "Brightness"));
        }

        /// <summary>
        /// 取播放的文件
        /// </summary>
        /// <returns></returns>
        public static List<string> GetPlayFiles()
        {
            return XmlHelper.ReadPlayFileInfo(CommLibs.CommLib.APP_Path + CommLibs.CommLib.config_Info.PlayFiles_File, "Files");
        }

        public static string ReadFanVersion()
        {
            // Prefers the downloaded update file and falls back to Update\OTA; ReadOTAVersion uses
            // the same pair of paths.
            string file = CommLibs.CommLib.APP_Path + "\\DownLoadFiles\\" + "update.xml";
            string VersionInfo = "";

            try
            {
                if (File.Exists(file) == false)
                {
                    file = CommLibs.CommLib.APP_Path + "\\Update\\OTA\\update.xml";
                }

                if (File.Exists(file))
                {
                    XDocument doc = XDocument.Load(file);
                    // A missing UpdateInfo or FanVersion element gives null and the Value access
                    // throws; the empty catch turns that, and any load error, into an empty
                    // string.
                    XElement UpdateInfo = doc.Element("UpdateInfo");
                    XElement fanversion = UpdateInfo.Element("FanVersion");
                    VersionInfo = fanversion.Value;
                }
            }
            catch (Exception)
            {

            }

            return VersionInfo;
        }

        public static string ReadOTAVersion()
        {
            string file = CommLibs.CommLib.APP_Path + "\\DownLoadFiles\\" + "update.xml";
            string VersionInfo = "";
            try
            {
                if (File.Exists(file) == false)
                {
                    file = CommLibs.CommLib.APP_Path + "\\Update\\OTA\\update.xml";
                }

                if (File.Exists(file))
                {
                    XDocument doc = XDocument.Load(file);
                    XElement UpdateInfo = doc.Element("UpdateInfo");
                    // Same lookup and error handling as ReadFanVersion, reading the OTAVersion
                    // element instead.
                    XElement fanversion = UpdateInfo.Element("OTAVersion");
                    VersionInfo = fanversion.Value;
                }
            }
            catch (Exception)
            {

            }

            return VersionInfo;
        }

        public static List<string> GetDeleteFileList(string filePath)
        {
            List<string> list = new List<string>();
            try
            {
                if (File.Exists(filePath))
                {
                    XmlDocument xmlFile = new XmlDocument();
                    xmlFile.Load(filePath);

                    XmlNode xmlNode = xmlFile.SelectSingleNode("System");
                    XmlNodeList xmlNodelist = xmlFile.GetElementsByTagName("sys");

                    // Takes the value of every sys element whatever its key, in document order.
                    foreach (XmlNode info1 in xmlNodelist)
                    {
                        list.Add(info1.Attributes["value"].Value);
                    }
                }

                return list;
            }
            catch (Exception)
            {
                // This is the same list filled in the try block, so entries read before a failure
                // are still returned.
                return list;
            }
        }

        public static void WriteDeleteFile(string filePath, string nodeValue)
        {
            if (File.Exists(filePath) == false)
            {
                return;
            }
            try
            {
                XmlDocument xmlFile = new XmlDocument();
                xmlFile.Load(filePath);
                XmlNode xmlRoot = xmlFile.DocumentElement;
                XmlNode xmlNode = xmlFile.SelectSingleNode("System");
                // Appends without removing duplicates or capping the count, unlike
                // WritePlayFileInfo; any failure is swallowed and the file stays unsaved.
                XmlElement xmlElem = xmlFile.CreateElement("sys");
                xmlElem.SetAttribute("key", "Files");
                xmlElem.SetAttribute("value", nodeValue);
                xmlNode.AppendChild(xmlElem);

                xmlFile.Save(filePath);
            }
            catch (Exception)
            {

            }
        }

        public static void ClearNodes(string filePath, string rootNode)
        {
            if (File.Exists(filePath) == false)
            {
                return;
            }

            try
            {
                XmlDocument xmlFile = new XmlDocument();
                xmlFile.Load(filePath);
                XmlNode xmlRoot = xmlFile.DocumentElement;
                // rootNode is an XPath expression evaluated from the document node. If it selects
                // nothing, the call on null throws, the catch hides it, and nothing is saved.
                // RemoveAll drops the node's attributes as well as its children.
                XmlNode xmlNode = xmlFile.SelectSingleNode(rootNode);
                xmlNode.RemoveAll();
                xmlFile.Save(filePath);
            }
            catch (Exception)
            {

            }
        }

    }
}
