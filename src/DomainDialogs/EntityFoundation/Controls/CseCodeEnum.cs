using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Localizable;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Properties;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls
{
	/// <summary>
	/// The numeric values group by kind: time units 0 to 10, angle-based units 100 to 103, others
	/// 998 to 1000, and undefined at -1 outside every group. Within the time group, a larger value
	/// is a larger unit, but the steps are not one factor: 1s to 10s is ×10, 10s to 1m is ×6, 1m to
	/// 1h is ×60. The displayed text comes from the LocalizableDescription key, not the member
	/// name.
	/// </summary>
	public enum CseCodeEnum
	{

		/// <summary>
		/// Time_1µs
		/// </summary>
		[LocalizableDescription("Time_1µs", typeof(Resources))]
		Time_1µs = 0,

		/// <summary>
		/// Time_10µs
		/// </summary>
		[LocalizableDescription("Time_10µs", typeof(Resources))]
		Time_10µs = 1,

		/// <summary>
		/// Time_100µs
		/// </summary>
		[LocalizableDescription("Time_100µs", typeof(Resources))]
		Time_100µs = 2,

		/// <summary>
		/// Time_1ms
		/// </summary>
		[LocalizableDescription("Time_1ms", typeof(Resources))]
		Time_1ms = 3,

		/// <summary>
		/// Time_10ms
		/// </summary>
		[LocalizableDescription("Time_10ms", typeof(Resources))]
		Time_10ms = 4,

		/// <summary>
		/// Time_100ms
		/// </summary>
		[LocalizableDescription("Time_100ms", typeof(Resources))]
		Time_100ms = 5,

		/// <summary>
		/// Time_1s
		/// </summary>
		[LocalizableDescription("Time_1s", typeof(Resources))]
		Time_1s = 6,

		/// <summary>
		/// Time_10s
		/// </summary>
		[LocalizableDescription("Time_10s", typeof(Resources))]
		Time_10s = 7,

		/// <summary>
		/// Time_1m
		/// </summary>
		[LocalizableDescription("Time_1m", typeof(Resources))]
		Time_1m = 8,

		/// <summary>
		/// Time_1h
		/// </summary>
		[LocalizableDescription("Time_1h", typeof(Resources))]
		Time_1h = 9,

		/// <summary>
		/// Time_1d
		/// </summary>
		[LocalizableDescription("Time_1d", typeof(Resources))]
		Time_1d = 10,
		
		/// <summary>
		/// Angle_AngularDegrees
		/// </summary>
		[LocalizableDescription("Angle_AngularDegrees", typeof(Resources))]
		Angle_AngularDegrees = 100,

		/// <summary>
		/// Angel_Revolution
		/// </summary>
		[LocalizableDescription("Angel_Revolution", typeof(Resources))]
		Angel_Revolution = 101,

		/// <summary>
		/// Angle_Cycle
		/// </summary>
		[LocalizableDescription("Angle_Cycle", typeof(Resources))]
		Angle_Cycle = 102,

		/// <summary>
		/// CylinderSegment_Combustion
		/// </summary>
		[LocalizableDescription("CylinderSegment_Combustion", typeof(Resources))]
		CylinderSegment_Combustion = 103,

		/// <summary>
		/// Others_Frame
		/// </summary>
		[LocalizableDescription("Others_Frame", typeof(Resources))]
		Others_Frame = 998,

		/// <summary>
		/// NewValue
		/// </summary>
		[LocalizableDescription("Others_NewValue", typeof(Resources))]
		Others_NewValue = 999,

		/// <summary>
		/// Others_NonDeterministic
		/// </summary>
		[LocalizableDescription("Others_NonDeterministic", typeof(Resources))]
		Others_NonDeterministic = 1000,

		/// <summary>
		/// Undefined
		/// </summary>
		[LocalizableDescription("Undefined", typeof(Resources))]
		undefined = -1
	}


}
