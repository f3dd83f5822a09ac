/*
 * Fills the settings page model from App.mainModelData and from three SysInfo entries.
 * StaticConfig.config_Info must already be set, since the SysInfo path is built from it.
 * SoftwareVersion comes from the Windows Forms product version rather than from SysInfo.
 */
using System.Windows.Forms;
using SoldeRo.Base;

namespace SoldeRo.Model;

public partial class PageSZModel
{
	/// <summary>
	/// 从设置和 SysInfo.xml 填充设置页。Temperature 1 为摄氏度，而 TemperatureUnitIndex 0 为摄氏度
	/// </summary>
	private static void InitializeSettings(PageSZModel model)
	{
		MainModel main = App.mainModelData;
		model.IsMinOrClose = main.IsMinOrClose;
		model.IsOpenStart = main.IsOpenStart;
		// 1 - Temperature flips the flag, so Temperature 1 gives index 0 and Temperature 0 gives
		// index 1. The enum name of the index becomes the displayed text.
		model.TemperatureUnitIndex = 1 - main.Temperature;
		model.TemperatureUnit = ((TemperatureValue)model.TemperatureUnitIndex).ToString();
		model.LanguageIndex = main.LanguageIndex;
		model.UpdateIndex = main.UpdateIndex;
		model.SoftwareUpdate = ((SoftwareUpdateValue)model.UpdateIndex).ToString();
		model.SoftwareVersion = Application.ProductVersion;
		string sysInfo = StaticConfig.APP_Path + StaticConfig.config_Info.SysInfo_File;
		model.WebSiteUrl = XmlHelper.ReadInfo(sysInfo, "WebSiteUrl");
		model.QualityAssurance = XmlHelper.ReadInfo(sysInfo, "QualityAssurance");
		model.Telphone = XmlHelper.ReadInfo(sysInfo, "Telphone");
	}
}
