/*
 * Holds one shared, observable set of hardware readings: a bool flag, a string, and thirty CpuDate
 * slots grouped by CPU, GPU, LAN, RAM and HDD property names. Each setter stores the new value and
 * then raises a property-changed notification through MvvmLight's ObservableObject, so views bound
 * to that property re-read it. The constructor fills every CpuDate slot through reflection, so
 * none starts null. Default creates the instance on first read and returns it afterwards.
 */
using Base;
using GalaSoft.MvvmLight;
using System.Linq;

namespace SoldeRo.Base
{
    public class ShareData : ObservableObject
    {
		/// <summary>
		/// Starts as false. Nothing in this class sets or reads it apart from its own property.
		/// </summary>
		private bool cpuWenDuIsNull;

		public bool CpuWenDuIsNull
		{
			get
			{
				return cpuWenDuIsNull;
			}
			set
			{
				cpuWenDuIsNull = value;
				// The lambda overload takes the property name from the expression, so renaming the
				// property keeps the notification in step. There is no equality check, so
				// assigning the same value still notifies.
				RaisePropertyChanged(() => CpuWenDuIsNull);
			}
		}

		private CpuDate cpuWenDu;

		public CpuDate CpuWenDu
		{
			get
			{
				return cpuWenDu;
			}
			set
			{
				cpuWenDu = value;
				// This fires only when the whole CpuDate reference is replaced. A change made
				// inside the existing instance raises nothing from this class.
				RaisePropertyChanged(() => CpuWenDu);
			}
		}

		/// <summary>
		/// Like every CpuDate slot here, this one is reached by the constructor's reflection loop
		/// purely because its type is CpuDate; its name plays no part.
		/// </summary>
		private CpuDate cpuHxWenDu;

		public CpuDate CpuHxWenDu
		{
			get
			{
				return cpuHxWenDu;
			}
			set
			{
				cpuHxWenDu = value;
				RaisePropertyChanged(() => CpuHxWenDu);
			}
		}

		private CpuDate cpuFuZai;

		public CpuDate CpuFuZai
		{
			get
			{
				return cpuFuZai;
			}
			set
			{
				cpuFuZai = value;
				RaisePropertyChanged(() => CpuFuZai);
			}
		}

		private CpuDate cpuPower;

		public CpuDate CpuPower
		{
			get
			{
				return cpuPower;
			}
			set
			{
				cpuPower = value;
				RaisePropertyChanged(() => CpuPower);
			}
		}

		private CpuDate cpuFszs;

		public CpuDate CpuFszs
		{
			get
			{
				return cpuFszs;
			}
			set
			{
				cpuFszs = value;
				RaisePropertyChanged(() => CpuFszs);
			}
		}

		private CpuDate cpuType;

		public CpuDate CpuType
		{
			get
			{
				return cpuType;
			}
			set
			{
				cpuType = value;
				RaisePropertyChanged(() => CpuType);
			}
		}

		private CpuDate cpuSpeed;

		public CpuDate CpuSpeed
		{
			get
			{
				return cpuSpeed;
			}
			set
			{
				cpuSpeed = value;
				RaisePropertyChanged(() => CpuSpeed);
			}
		}

		private CpuDate cpuVoltage;

		public CpuDate CpuVoltage
		{
			get
			{
				return cpuVoltage;
			}
			set
			{
				cpuVoltage = value;
				RaisePropertyChanged(() => CpuVoltage);
			}
		}

		private CpuDate cpuSpe;

		public CpuDate CpuSpe
		{
			get
			{
				return cpuSpe;
			}
			set
			{
				cpuSpe = value;
				RaisePropertyChanged(() => CpuSpe);
			}
		}

		private CpuDate cpuSbzs;

		public CpuDate CpuSbzs
		{
			get
			{
				return cpuSbzs;
			}
			set
			{
				cpuSbzs = value;
				RaisePropertyChanged(() => CpuSbzs);
			}
		}

		private CpuDate cpuJxfs;

		public CpuDate CpuJxfs
		{
			get
			{
				return cpuJxfs;
			}
			set
			{
				cpuJxfs = value;
				RaisePropertyChanged(() => CpuJxfs);
			}
		}

		/// <summary>
		/// As a string rather than a CpuDate, this is skipped by the constructor loop and stays
		/// null until assigned.
		/// </summary>
		private string sheBei;

		public string SheBei
		{
			get
			{
				return sheBei;
			}
			set
			{
				sheBei = value;
				RaisePropertyChanged(() => SheBei);
			}
		}

		/// <summary>
		/// The GPU group starts here: ten CpuDate slots, each following the same store-then-notify
		/// setter pattern as the CPU group above.
		/// </summary>
		private CpuDate gpuType;

		public CpuDate GpuType
		{
			get
			{
				return gpuType;
			}
			set
			{
				gpuType = value;
				RaisePropertyChanged(() => GpuType);
			}
		}

		private CpuDate gpuWenDu;

		public CpuDate GpuWenDu
		{
			get
			{
				return gpuWenDu;
			}
			set
			{
				gpuWenDu = value;
				RaisePropertyChanged(() => GpuWenDu);
			}
		}

		private CpuDate gpuFuZai;

		public CpuDate GpuFuZai
		{
			get
			{
				return gpuFuZai;
			}
			set
			{
				gpuFuZai = value;
				RaisePropertyChanged(() => GpuFuZai);
			}
		}

		private CpuDate gpuPower;

		public CpuDate GpuPower
		{
			get
			{
				return gpuPower;
			}
			set
			{
				gpuPower = value;
				RaisePropertyChanged(() => GpuPower);
			}
		}

		private CpuDate gpuSpeed;

		public CpuDate GpuSpeed
		{
			get
			{
				return gpuSpeed;
			}
			set
			{
				gpuSpeed = value;
				RaisePropertyChanged(() => GpuSpeed);
			}
		}

		private CpuDate gpuVoltage;

		public CpuDate GpuVoltage
		{
			get
			{
				return gpuVoltage;
			}
			set
			{
				gpuVoltage = value;
				RaisePropertyChanged(() => GpuVoltage);
			}
		}

		private CpuDate gpuFszs;

		public CpuDate GpuFszs
		{
			get
			{
				return gpuFszs;
			}
			set
			{
				gpuFszs = value;
				RaisePropertyChanged(() => GpuFszs);
			}
		}

		/// <summary>
		/// The three capacity slots are independent instances. Nothing in this class derives one
		/// from the others or keeps them consistent.
		/// </summary>
		private CpuDate gpuCapacityTotal;

		public CpuDate GpuCapacityTotal
		{
			get
			{
				return gpuCapacityTotal;
			}
			set
			{
				gpuCapacityTotal = value;
				RaisePropertyChanged(() => GpuCapacityTotal);
			}
		}

		private CpuDate gpuCapacityUsed;

		public CpuDate GpuCapacityUsed
		{
			get
			{
				return gpuCapacityUsed;
			}
			set
			{
				gpuCapacityUsed = value;
				RaisePropertyChanged(() => GpuCapacityUsed);
			}
		}

		private CpuDate gpuCapacityFree;

		public CpuDate GpuCapacityFree
		{
			get
			{
				return gpuCapacityFree;
			}
			set
			{
				gpuCapacityFree = value;
				RaisePropertyChanged(() => GpuCapacityFree);
			}
		}

		/// <summary>
		/// Upload and download are separate CpuDate slots, each replaced and notified on its own.
		/// </summary>
		private CpuDate lanUploadSpeed;

		public CpuDate LanUploadSpeed
		{
			get
			{
				return lanUploadSpeed;
			}
			set
			{
				lanUploadSpeed = value;
				RaisePropertyChanged(() => LanUploadSpeed);
			}
		}

		private CpuDate lanDownloadSpeed;

		public CpuDate LanDownloadSpeed
		{
			get
			{
				return lanDownloadSpeed;
			}
			set
			{
				lanDownloadSpeed = value;
				RaisePropertyChanged(() => LanDownloadSpeed);
			}
		}

		/// <summary>
		/// Four RAM slots follow. As elsewhere, setting one notifies only that property, not the
		/// rest of its group.
		/// </summary>
		private CpuDate ramType;

		public CpuDate RamType
		{
			get
			{
				return ramType;
			}
			set
			{
				ramType = value;
				RaisePropertyChanged(() => RamType);
			}
		}

		private CpuDate ramUsed;

		public CpuDate RamUsed
		{
			get
			{
				return ramUsed;
			}
			set
			{
				ramUsed = value;
				RaisePropertyChanged(() => RamUsed);
			}
		}

		private CpuDate ramAvailable;

		public CpuDate RamAvailable
		{
			get
			{
				return ramAvailable;
			}
			set
			{
				ramAvailable = value;
				RaisePropertyChanged(() => RamAvailable);
			}
		}

		private CpuDate ramUsageRate;

		public CpuDate RamUsageRate
		{
			get
			{
				return ramUsageRate;
			}
			set
			{
				ramUsageRate = value;
				RaisePropertyChanged(() => RamUsageRate);
			}
		}

		/// <summary>
		/// The three HDD slots close the list. All thirty CpuDate properties end here, so a new one
		/// added anywhere in the class is filled by the constructor loop without further changes.
		/// </summary>
		private CpuDate hddWenDu;

		public CpuDate HddWenDu
		{
			get
			{
				return hddWenDu;
			}
			set
			{
				hddWenDu = value;
				RaisePropertyChanged(() => HddWenDu);
			}
		}

		private CpuDate hddCapacity;

		public CpuDate HddCapacity
		{
			get
			{
				return hddCapacity;
			}
			set
			{
				hddCapacity = value;
				RaisePropertyChanged(() => HddCapacity);
			}
		}

		private CpuDate hddUsedRate;

		public CpuDate HddUsedRate
		{
			get
			{
				return hddUsedRate;
			}
			set
			{
				hddUsedRate = value;
				RaisePropertyChanged(() => HddUsedRate);
			}
		}

		/// <summary>
		/// Static, so it is shared by all code in the process. It stays null until Default is first
		/// read.
		/// </summary>
		private static ShareData _default;

		/// <summary>
		/// The one store of readings that the sensor reader fills and both programs read.
		/// </summary>
		public static ShareData Default => _default ?? (_default = new ShareData());

		/// <summary>
		/// Creates every reading, so the sensor reader can fill each one before any labels are set.
		/// </summary>
		public ShareData()
		{
			// GetProperties() returns only public properties. The exact-type match skips
			// CpuWenDuIsNull (bool), SheBei (string) and the static Default (ShareData), leaving
			// the thirty CpuDate properties. SetValue goes through each setter, so each one raises
			// a notification during construction, before any handler can be attached. A property
			// whose type derives from CpuDate would not match and would stay null.
			foreach (var property in GetType().GetProperties().Where(p => p.PropertyType == typeof(CpuDate)))
				property.SetValue(this, new CpuDate());
		}
	}
}
