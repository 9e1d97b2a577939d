using System;
using System.Collections.Generic;

namespace Ps2Interpreter
{
    /// <summary>
    /// Represent one parameter
    /// </summary>
    public class Parameter
    {
        /// <summary>
        /// Bit flags, so one parameter can belong to several GP zones at once; values combine with
        /// bitwise OR and are tested with HasFlag or a mask, never compared for equality.
        /// </summary>
        [Flags]
        public enum enumEEPROMGPZoneType : ushort
        {
            /// <summary>
            /// Zero means no zone and is the default of m_EEPROM_gp_zone;
            /// HasFlag(GP_ZONE_MASK_NONE) is true for every value, so test for "no zone" by
            /// comparing with zero.
            /// </summary>
            GP_ZONE_MASK_NONE = 0x0000,
            /// <summary>
            /// Each member is one distinct bit, so GP_ZONE_MASK_APP | GP_ZONE_MASK_NET gives 0x0041
            /// without clashing with any single member.
            /// </summary>
            GP_ZONE_MASK_APP = 0x0001,
            GP_ZONE_MASK_COMMON = 0x0002,
            GP_ZONE_MASK_CONFWITHRGLMOTOR = 0x0004,
            GP_ZONE_MASK_CONFIGURATION = 0x0008,
            GP_ZONE_MASK_MOTOR = 0x0010,
            GP_ZONE_MASK_MOTORWITHRGLCONF = 0x0020,
            GP_ZONE_MASK_NET = 0x0040,
            GP_ZONE_MASK_PRODUCTCOMM = 0x0080,
            GP_ZONE_MASK_SCOPE = 0x0100,
            /// <summary>
            /// The ushort base matches the 16-bit mask read by get_eeprom_gp_zone_mask_value, so a
            /// raw mask can be cast to this type directly; bits above 0x0200 have no name here and
            /// survive the cast.
            /// </summary>
            GP_ZONE_MASK_SETTING = 0x0200,
        }

        /// <summary>
        /// Plain ordinal values, not flags: a parameter has exactly one safety level, and the
        /// ushort base lets a native value be cast straight in.
        /// </summary>
        public enum enumSafetyType : ushort
        {
            /// <summary>
            /// Zero is the field default, so a Parameter whose safety type was never filled in
            /// reports UNKNOWN_SAFETY_TYPE.
            /// </summary>
            UNKNOWN_SAFETY_TYPE = 0x0000,
            MONITORING_SAFETY_TYPE = 0x0001,
            SETTING_SAFETY_TYPE = 0x0002,
            CONFIG_SAFETY_TYPE = 0x0003,
            COMMAND_SAFETY_TYPE = 0x0004,
            IDENT_SAFETY_TYPE = 0x0005,
        }

        /// <summary>
        /// Ordinal storage location; zero (RAM) is what an unfilled Parameter reports, so RAM does
        /// not by itself prove the value came from the device.
        /// </summary>
        public enum enumStorageType : ushort
        {
            RAM_STORAGE_TYPE = 0x0000,
            EEPCUSTOMER_STORAGE_TYPE = 0x0001,
            EEPPOWER_STORAGE_TYPE = 0x0002,
            EEPCTRL_STORAGE_TYPE = 0x0003
        }

        /// <summary>
        /// Numbering must match the parameter type codes returned as int by get_types, since the
        /// raw code is cast to this enum.
        /// </summary>
        public enum enumType
        {
            /// <summary>
            /// Zero is the default of m_eType, so a Parameter not yet described reads as
            /// UNKNOWN_TYPE.
            /// </summary>
            UNKNOWN_TYPE = 0x0000,
            NUMERICAL_TYPE = 0x0001,
            LIST_TYPE = 0x0002,
            MIXED_TYPE = 0x0003,
            REGISTER_TYPE = 0x0004,
            MULTIPLE_LIST_TYPE = 0x0005
        }

        /// <summary>
        /// Internal value type
        /// </summary>
        public enum enumValueType
        {
            /// <summary>
            /// Tells how the 16-bit raw value from the wrapper is read: signed gives -32768..32767,
            /// unsigned 0..65535, e.g. raw 0xFFFF is -1 signed and 65535 unsigned.
            /// </summary>
            SHORT_VALUE_TYPE = 0,
            UNSIGNED_SHORT_VALUE_TYPE = 1
        }

        /// <summary>
        /// Stays UNKNOWN_TYPE until the native description is applied; code branching on Type must
        /// handle this value.
        /// </summary>
        private enumType m_eType = enumType.UNKNOWN_TYPE;

        /// <summary>
        /// Safety level
        /// </summary>
        private enumSafetyType m_eSafetyType = enumSafetyType.UNKNOWN_SAFETY_TYPE;

        /// <summary>
        /// EEPROM/Nvram memory type
        /// </summary>
        private enumStorageType m_eStorageType = enumStorageType.RAM_STORAGE_TYPE;
        
        /// <summary>
        /// EEPROM/Nvram GP parameters zone type
        /// </summary>
        private enumEEPROMGPZoneType m_EEPROM_gp_zone = enumEEPROMGPZoneType.GP_ZONE_MASK_NONE;

        /// <summary>
        /// Parameter mnemonic
        /// </summary>
        private string m_sMnemo = "";

        /// <summary>
        /// Parameter address
        /// </summary>
        private ushort m_logicalAddress;

        /// <summary>
        /// Signed or unsigned type
        /// </summary>
        private enumValueType m_eValueType = enumValueType.SHORT_VALUE_TYPE;

        /// <summary>
        /// For numerical parameter, the maximum possible value
        /// </summary>
        private int m_iMaxValue;

        /// <summary>
        /// For numerical parameter, the minimum possible value
        /// </summary>
        private int m_iMinValue;

        /// <summary>
        /// Default (factory parameter) value
        /// </summary>
        private int m_iDefaultValue;

        /// <summary>
        /// Current value
        /// </summary>
        private int m_iCurrentValue;

        /// <summary>
        /// Unit name
        /// </summary>
        private string m_sUnitName = "";

        /// <summary>
        /// For numerical parameter, number of digit displayed after the comma
        /// </summary>
        private uint m_uiNbDecimal;

        /// <summary>
        /// Visiblility status
        /// </summary>
        private bool m_bIsVisible;

        /// <summary>
        /// Protection status
        /// </summary>
        private bool m_bIsProtected;

        /// <summary>
        /// Sinedness status
        /// </summary>
        private bool m_bIsSigned;

        /// <summary>
        /// List of value and associted dispalyed text, for LIST_TYPE parameters only
        /// </summary>
        private Dictionary<int, string> m_dicoPossibleValues;

        /// <summary>
        /// Name of the dictionary for possible values for LIST_TYPE parameters
        /// </summary>
        private string m_sPossibleValuesDicoName;

        /// <summary>
        /// Return the Mnemonic for the current Parameter
        /// </summary>
        public string Mnemo
        {
            // Mnemonic defaults to the empty string, never null, until assigned.
            get
            {
                return m_sMnemo;
            }
            set
            {
                m_sMnemo = value;
            }
        }
        /// <summary>
        /// Return the logical address for the current Parameter
        /// </summary>
        public ushort LogicalAddress
        {
            // Address in the native parameter manager; the Wrapper calls take it as their
            // logical_address argument.
            get
            {
                return m_logicalAddress;
            }
            set
            {
                m_logicalAddress = value;
            }
        }
        public enumType Type
        {
            get
            {
                return m_eType;
            }
            set
            {
                m_eType = value;
            }
        }
        public enumSafetyType SafetyType
        {
            get
            {
                return m_eSafetyType;
            }
            set
            {
                m_eSafetyType = value;
            }
        }
        public enumStorageType StorageType
        {
            get
            {
                return m_eStorageType;
            }
            set
            {
                m_eStorageType = value;
            }
        }
        public enumValueType ValueType
        {
            get
            {
                return m_eValueType;
            }
            set
            {
                m_eValueType = value;
            }
        }
        /// <summary>
        /// Return the maximum value, only for NUMERICAL_TYPE parameter
        /// </summary>
        public int MaxValue
        {
            // Held as int so an unsigned 16-bit bound up to 65535 and a signed one down to -32768
            // both fit; get_range returns both bounds as raw ushort.
            get
            {
                return m_iMaxValue;
            }
            set
            {
                m_iMaxValue = value;
            }
        }
        /// <summary>
        /// Return the minimum value, only for NUMERICAL_TYPE parameter
        /// </summary>
        public int MinValue
        {
            get
            {
                return m_iMinValue;
            }
            set
            {
                m_iMinValue = value;
            }
        }
        /// <summary>
        /// Return the default value, only for NUMERICAL_TYPE parameter
        /// </summary>
        public int DefaultValue
        {
            get
            {
                return m_iDefaultValue;
            }
            // Only meaningful when get_default_value reports has_default_value; otherwise this
            // stays at its last assigned value or zero.
            set
            {
                m_iDefaultValue = value;
            }
        }
        /// <summary>
        /// EEPROM/Nvram GP parameters zone type
        /// </summary>
        public enumEEPROMGPZoneType EEPROMGetZoneValue
        {
            // Although named as a getter, this is a read/write property holding the GP zone flags.
            get
            {
                return m_EEPROM_gp_zone;
            }
            set
            {
                m_EEPROM_gp_zone = value;
            }
        }
        /// <summary>
        /// Return the current value
        /// </summary>
        public int CurrentValue
        {
            get
            {
                return m_iCurrentValue;
            }
            // Stored as int in display-independent raw form; scaling by NbDecimal happens
            // elsewhere.
            set
            {
                m_iCurrentValue = value;
            }
        }

        /// <summary>
        /// Return the unit mnemo
        /// </summary>
        public string UnitName 
        { 
            get
            {
                return m_sUnitName;
            }
            set
            {
                m_sUnitName = value;
            }
        }

        /// <summary>
        /// Return the number of digit to be displayed for this parameter
        /// </summary>
        public uint NbDecimal
        {
            // Number of digits after the decimal point, e.g. raw 1234 with NbDecimal 2 is shown as
            // 12.34.
            get
            {
                return m_uiNbDecimal;
            }
            set
            {
                m_uiNbDecimal = value;
            }
        }

        /// <summary>
        /// Is the parameter visible or not
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return m_bIsVisible;
            }
            // Plain cached flags: setting these changes nothing on the device or in the native
            // manager.
            set
            {
                m_bIsVisible = value;
            }
        }

        /// <summary>
        /// Is the parameter protected or not
        /// </summary>
        public bool IsProtected
        {
            get
            {
                return m_bIsProtected;
            }
            set
            {
                m_bIsProtected = value;
            }
        }

        /// <summary>
        /// Is the parameter signed (can be negative)
        /// </summary>
        public bool IsSigned
        {
            get
            {
                return m_bIsSigned;
            }
            // Kept separately from ValueType; nothing in this class keeps the two in step.
            set
            {
                m_bIsSigned = value;
            }
        }

        /// <summary>
        /// Get the list of possible value for LIST_TYPE parameters
        /// </summary>
        public Dictionary<int, string> PossibleValues
        {
            get
            {
                // Null until assigned; only LIST_TYPE parameters are expected to carry it, so
                // callers must check for null.
                return m_dicoPossibleValues;
            }
            set
            {
                m_dicoPossibleValues = value;
            }
        }

        /// <summary>
        /// Get the name of the dictionary containing the possible values for LIST_TYPE parameters
        /// </summary>
        public string PossibleValuesDicoName
        {
            get
            {
                return m_sPossibleValuesDicoName;
            }
            set
            {
                m_sPossibleValuesDicoName = value;
            }
        }
    }
}
