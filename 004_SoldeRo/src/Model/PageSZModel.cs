/*
 * Holds the values shown on a settings page and raises a change notification for each one the view
 * binds to. Several setters also pass the new value on: the close behavior, start-up, temperature
 * unit and update mode go to App.mainModelData, and the language index goes to the MainViewModel
 * taken from the service locator. No setter compares the old and new values, so every assignment
 * passes the value on and notifies again.
 */
using System;
using System.Windows.Media;
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using SoldeRo.Base;
using SoldeRo.ViewModel;

namespace SoldeRo.Model;

public partial class PageSZModel : ObservableObject
{
	private bool _isMinOrClose;

	private bool _isOpenStart;

	private int _temperatureUnitIndex;

	private string _temperatureUnit;

	private int _languageIndex;

	private string _softwareVersion;

	private int _updateIndex;

	private string _softwareUpdate;

	private string _webSiteUrl;

	private Uri _webSiteUri;

	private string _qualityAssurance;

	private string _telphone;

	private ImageSource _qrCode;

	public bool IsMinOrClose
	{
		get
		{
			return _isMinOrClose;
		}
		set
		{
			_isMinOrClose = value;
			// The shared main model is updated before this page raises its own change.
			App.mainModelData.IsMinOrClose = value;
			RaisePropertyChanged(() => IsMinOrClose);
		}
	}

	public bool IsOpenStart
	{
		get
		{
			return _isOpenStart;
		}
		set
		{
			_isOpenStart = value;
			// App runs SetAutoRun when the main model's IsOpenStart changes.
			App.mainModelData.IsOpenStart = value;
			RaisePropertyChanged(() => IsOpenStart);
		}
	}

	/// <summary>
	/// For example, choosing index 1 (华氏度) writes 1 - 1 = 0 to the main model, and index 0 writes
	/// 1.
	/// </summary>
	public int TemperatureUnitIndex
	{
		get
		{
			return _temperatureUnitIndex;
		}
		set
		{
			_temperatureUnitIndex = value;
			// Index 0 is 摄氏度 here, while the main model's Temperature is 1 for Celsius.
			App.mainModelData.Temperature = 1 - value;
			RaisePropertyChanged(() => TemperatureUnitIndex);
		}
	}

	public string TemperatureUnit
	{
		get
		{
			return _temperatureUnit;
		}
		set
		{
			_temperatureUnit = value;
			RaisePropertyChanged(() => TemperatureUnit);
		}
	}

	public int LanguageIndex
	{
		get
		{
			return _languageIndex;
		}
		set
		{
			_languageIndex = value;
			// The main window's language switch: it does nothing for the language already set.
			ServiceLocator.Current.GetInstance<MainViewModel>().LanguageSelect(value);
			RaisePropertyChanged(() => LanguageIndex);
		}
	}

	public string SoftwareVersion
	{
		get
		{
			return _softwareVersion;
		}
		set
		{
			_softwareVersion = value;
			RaisePropertyChanged(() => SoftwareVersion);
		}
	}

	public int UpdateIndex
	{
		get
		{
			return _updateIndex;
		}
		set
		{
			_updateIndex = value;
			// Passed on as is, without the inversion used for the temperature unit.
			App.mainModelData.UpdateIndex = value;
			RaisePropertyChanged(() => UpdateIndex);
		}
	}

	public string SoftwareUpdate
	{
		get
		{
			return _softwareUpdate;
		}
		set
		{
			_softwareUpdate = value;
			RaisePropertyChanged(() => SoftwareUpdate);
		}
	}

	public string WebSiteUrl
	{
		get
		{
			return _webSiteUrl;
		}
		set
		{
			_webSiteUrl = value;
			RaisePropertyChanged(() => WebSiteUrl);
		}
	}

	public Uri WebSiteUri
	{
		get
		{
			return _webSiteUri;
		}
		set
		{
			_webSiteUri = value;
			RaisePropertyChanged(() => WebSiteUri);
		}
	}

	public string QualityAssurance
	{
		get
		{
			return _qualityAssurance;
		}
		set
		{
			_qualityAssurance = value;
			RaisePropertyChanged(() => QualityAssurance);
		}
	}

	public string Telphone
	{
		get
		{
			return _telphone;
		}
		set
		{
			_telphone = value;
			RaisePropertyChanged(() => Telphone);
		}
	}

	public ImageSource QrCode
	{
		get
		{
			return _qrCode;
		}
		set
		{
			_qrCode = value;
			RaisePropertyChanged(() => QrCode);
		}
	}

	/// <summary>
	/// The declaration order fixes the numbers: 简体中文 is 0 and 英文 is 1.
	/// </summary>
	public enum LanguageValue
	{
		简体中文,
		英文
	}

	public enum SoftwareUpdateValue
	{
		手动更新,
		自动更新
	}

	public enum TemperatureValue
	{
		摄氏度,
		华氏度
	}

	public PageSZModel()
	{
		// Hands the new instance to InitializeSettings before any caller can use it.
		InitializeSettings(this);
	}
}
