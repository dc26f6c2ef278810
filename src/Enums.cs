/// <summary>
/// These values are handed to the Wwise sound engine as integers, so each must keep its number.
/// </summary>
public enum Ak3DSpatializationMode : int
{
  AK_SpatializationMode_None = 0x00,
  AK_SpatializationMode_PositionOnly = 0x01,
  AK_SpatializationMode_PositionAndOrientation = 0x02
}

public enum AkActionOnEventType : int
{
  AkActionOnEventType_Stop = 0x00000000,
  AkActionOnEventType_Pause = 0x00000001,
  AkActionOnEventType_Resume = 0x00000002,
  AkActionOnEventType_Break = 0x00000003,
  AkActionOnEventType_ReleaseEnvelope = 0x00000004
}

public enum AkAudioAPI : int
{
  AkAPI_Wasapi	= 0x01,
  AkAPI_XAudio2	= 0x02,
  AkAPI_DirectSound	= 0x04,
  /// <summary>
  /// Default is all three APIs: 1 | 2 | 4 = 7.
  /// </summary>
  AkAPI_Default	= AkAPI_Wasapi | AkAPI_XAudio2 | AkAPI_DirectSound
}

public enum AkAudioDeviceState
{
  AkDeviceState_Active     = 0x01,
  AkDeviceState_Disabled   = 0x02,
  AkDeviceState_NotPresent = 0x04,
  AkDeviceState_Unplugged  = 0x08,
  /// <summary>
  /// All is every state: 1 | 2 | 4 | 8 = 15.
  /// </summary>
  AkDeviceState_All = AkDeviceState_Active | AkDeviceState_Disabled | AkDeviceState_NotPresent | AkDeviceState_Unplugged
}

public enum AkBankContent
{
  AkBankContent_StructureOnly = 0,
  AkBankContent_All = 1
}

public enum AkBusHierarchyFlags : int
{
  AkBusHierarchy_Primary = 1,
  AkBusHierarchy_Secondary = 2,
  AkBusHierarchy_IsMaster = 128
}

public enum AkChannelConfigType : int
{
  AK_ChannelConfigType_Anonymous	= 0,
  AK_ChannelConfigType_Standard	= 1,
  AK_ChannelConfigType_Ambisonic	= 2
}

public enum AkChannelOrdering : int
{
  ChannelOrdering_Standard = 0,
  ChannelOrdering_RunTime  = 1
}

public enum AkConnectionType
{
  ConnectionType_Direct = 0,
  ConnectionType_GameDefSend = 0x00000001,
  ConnectionType_UserDefSend = 0x00000002
}

public enum AkDiffractionFlags
{
  DiffractionFlags_UseBuiltInParam             = 1 << 0,
  DiffractionFlags_UseObstruction              = 1 << 1,
  DiffractionFlags_CalcEmitterVirtualPosition  = 1 << 3,
  /// <summary>
  /// Bit 2 (value 4) is unused, so the default is 1 | 2 | 8 = 11.
  /// </summary>
  DefaultDiffractionFlags                      = DiffractionFlags_UseBuiltInParam | DiffractionFlags_UseObstruction | DiffractionFlags_CalcEmitterVirtualPosition
}

public enum AkDynamicSequenceType
{
  DynamicSequenceType_SampleAccurate   = 0,
  DynamicSequenceType_NormalTransition = 1
}

public enum AkGroupType : int
{
  AkGroupType_Switch = 0x00,
  AkGroupType_State = 0x01,
}

public enum AkMemPoolAttributes
{
  AkNoAlloc = 0,/// No dynamic allocation allowed: specified pool Id must preexist.
  AkMalloc = 1,/// Use a match-size allocator that calls malloc/free internally, this may incur extra per-allocation overhead but may also improve fragmentation over time. Note: If you are using this flag to implement the distinct heaps model, please see the block of text below for important information.
  AkVirtualAlloc = 2,/// DEPRECATED, just use AKMALLOC.
  /// <summary>
  /// The mask 3 covers the low two bits that hold NoAlloc 0, Malloc 1 and VirtualAlloc 2.
  /// </summary>
  AkAllocMask = 3,/// Block allocator type mask.
  AkFixedSizeBlocksMode = 8,/// Fixed block size, pool is an array of equal-size blocks. Not supported with AkMalloc type.
  /// <summary>
  /// This shares the value 8 with AkFixedSizeBlocksMode, so converting 8 to a name may give either
  /// one.
  /// </summary>
  AkBlockMgmtMask = 8,/// Block management scheme mask.
}

public enum AkMeteringFlags : int
{
  AK_NoMetering = 0,
  AK_EnableBusMeter_Peak = 0x01,
  AK_EnableBusMeter_TruePeak = 0x02,
  AK_EnableBusMeter_RMS = 0x04,
  /// <summary>
  /// Value 0x08 is skipped; the meter flags combine by OR.
  /// </summary>
  AK_EnableBusMeter_KPower = 0x10,
}

public enum AkMonitorErrorLevel 
{
  ErrorLevel_Message = 1 << 0,
  ErrorLevel_Error = 1 << 1,
  /// <summary>
  /// All is Message | Error = 3.
  /// </summary>
  ErrorLevel_All = ErrorLevel_Message | ErrorLevel_Error
}

public enum AkMultiPositionType
{
  MultiPositionType_SingleSource     = 0, ///Multiple positions will hint the back-end to play a single voice instance at position equal to the average of all positions.
  MultiPositionType_MultiSources     = 1, ///Multiple positions will hint the plugin back-end to play a different instance of the voice at each position. Multiple direction options will all come from the same source position.
  MultiPositionType_MultiDirections  = 2  ///Multiple positions will hint the plugin back-end to blend multiple directions for a single voice instance with a source.
}

public enum AkPannerType : int
{
  Ak2D = 0,
  Ak3D = 1
}

public enum AkPanningRule : int
{
  AkPanningRule_Speakers   = 0,
  AkPanningRule_Headphones = 1
}

public enum AkPositionSourceType : int
{
  AkUserDef = 0,
  AkGameDef = 1
}
