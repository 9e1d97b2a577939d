using System.Collections.Generic;

namespace Ps2Interpreter
{
    /// <summary>
    /// Interface of the PS2 interpreter
    /// </summary>
    public interface IPs2Interpreter
    {
        /// <summary>
        /// Create instance of PS2 wrapper and load the PAM file
        /// </summary>
        /// <param name="ps2PamFilePath">Full path of the PAM file to read</param>
        /// <param name="ps2PamDllPath">Full path of the PS2 interpreter DLL</param>
        /// <param name="ValueByMnemo">Corrispondence Mnemonic->Logical address of a list of parameters already know</param>
        /// <returns>false if the interpreter is not well initialized; true otherwise</returns>
        bool InitializePam(string ps2PamFilePath, string ps2PamDllPath, Dictionary<string, ushort> ValueByMnemo);

        /// <summary>
        /// Destroy instance of PS2 wrapper
        /// </summary>
        void FinalizePam();

        /// <summary>
        /// Pointer on the parameter management instance returned by the wrapper
        /// </summary>
        System.IntPtr PParameterManagment
        {
            // IntPtr.Zero is expected before InitializePam succeeds or after FinalizePam; callers
            // should not pass it into Wrapper calls.
            get;
        }

        /// <summary>
        /// Changes the protection state of the parameter with this mnemonic; it returns nothing, so
        /// callers get no result for an unknown mnemonic.
        /// </summary>
        void setParameterProtectionValue(string sMnemo, bool value);

        /// <summary>
        /// Set the current value of a parameter
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <param name="value">Value to set</param>
        /// <returns>true if operation is successfull; false otherwise</returns>
        /// <remarks>Convert the value depending on its type, Signed, Unsigned, List etc..</remarks>
        bool SetParameterCurrentValue(string sMnemo, int value);

        /// <summary>
        /// Return the type of a parameter
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <returns>Type of the parameter</returns>
        Parameter.enumType getParameterType(string sMnemo);

        /// <summary>
        /// Return the visiblity status of a parameter
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <returns>true if the parameter is visible; false otherwise</returns>
        bool GetParameterVisibiltyStatus(string sMnemo);

        /// <summary>
        /// Return the signedness of a parameter
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <returns>true if the value can be negative; false otherwise</returns>
        bool GetParameterSignedStatus(string sMnemo);

        /// <summary>
        /// Return the current value of a parameter, at the WRAPPER level, very low level
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <returns>Current value of the parameter</returns>
        int GetParameterCurrentValueDirectGPRead(string sMnemo);

        /// <summary>
        /// Return the current value of a parameter
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <param name="currentValue">current value of the parameter</param>
        /// <returns>true if the operation is successfull; false otherwise</returns>
        bool GetParameterCurrentValue(string sMnemo, out int currentValue);

        /// <summary>
        /// Return the default value of a parameter
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <returns>Default value of the parameter</returns>
        /// <remarks>Typically call with NUMERICAL_PARAMETER only. Caution for other types</remarks>
        int GetNumericalParameterDefaultValue(string sMnemo);

        /// <summary>
        /// Return the default value of a parameter
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <param name="defaultValue">Default value of the parameter</param>
        /// <returns>true if the operation is successfull; false otherwise</returns>
        /// <remarks>Typically call with NUMERICAL_PARAMETER only. Caution for other types</remarks>
        bool GetNumericalParameterDefaultValue(string sMnemo, out int defaultValue);

        /// <summary>
        /// Return the number of decimal for a parameter
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <returns>Number of decimal</returns>
        /// <remarks>Used for conversion for parameter of type NUMERICAL_TYPE and MIXED_TYPE</remarks>
        uint GetParameterNumberOfDecimal(string sMnemo);

        /// <summary>
        /// Return the number of decimal for a parameter
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <param name="numberOfDecimal">Number of decimal</param>
        /// <returns>true if the operation is successfull; false otherwise</returns>
        /// <remarks>Used for conversion for parameter of type NUMERICAL_TYPE and MIXED_TYPE</remarks>
        bool GetParameterNumberOfDecimal(string sMnemo, out uint numberOfDecimal);

        /// <summary>
        /// Return the protection status of a parameter
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <returns>true if the parameter is protected; false otherwise</returns>
        bool GetParameterProtectionStatus(string sMnemo);

        /// <summary>
        /// Return the protection status of a parameter
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <param name="protectionStatus">true if the parameter is protected; false otherwise</param>
        /// <returns>true if the operation is successfull; false otherwise</returns>
        bool GetParameterProtectionStatus(string sMnemo, out bool protectionStatus);

        /// <summary>
        /// Perform the Factory reset
        /// </summary>
        /// <returns>true if the operation is successfull; false otherwise</returns>
        bool ResetToFactorySettings();

        /// <summary>
        /// Return the minimum possible value of a NUMERICAL_PARAMETER
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <returns>Minimum possible value</returns>
        int GetNumericalParameterMinValue(string sMnemo);

        /// <summary>
        /// Return the maximum possible value of a NUMERICAL_PARAMETER
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <returns>Maximum possible value</returns>
        int GetNumericalParameterMaxValue(string sMnemo);

        /// <summary>
        /// Return the minimum and maximum possible values of a NUMERICAL_PARAMETER
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <param name="minValue">Minimum possible value</param>
        /// <param name="maxValue">Maximum possible value</param>
        /// <returns>true if the operation is successfull; false otherwise</returns>
        bool GetNumericalParameterMinMaxValue(string sMnemo, out int minValue, out int maxValue);

        /// <summary>
        /// Return a dictionary (internal value->displayed string) of possible values of a LIST_TYPE parameter
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <returns>Dictionary of possible values</returns>
        Dictionary<int, string> GetParameterPossibleValues(string sMnemo);

        /// <summary>
        /// Return a dictionary (internal value->displayed string) of possible values of a LIST_TYPE parameter
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <param name="possibleValues">Dictionary of possible values</param>
        /// <returns>true if the operation is successfull; false otherwise</returns>
        bool GetParameterPossibleValues(string sMnemo, out Dictionary<int, string> possibleValues);

        /// <summary>
        /// Return the unit mnemonic of a NUMERICAL_PARAMETER or MIXED_TYPE
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <returns>Unit mnemonic</returns>
        string getParameterUnitId(string sMnemo);

        /// <summary>
        /// Return the unit mnemonic of a NUMERICAL_PARAMETER or MIXED_TYPE
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <param name="UnitId">Unit mnemonic</param>
        /// <returns>true if the operation is successfull; false otherwise</returns>
        bool getParameterUnitId(string sMnemo, out string UnitId);

        /// <summary>
        /// Return the safety level of a parameter
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <returns>Safety level</returns>
        Parameter.enumSafetyType getParameterSafetyType(string sMnemo);

        /// <summary>
        /// Enable consistency for parameters of list, numerical and mixed types
        /// </summary>
        /// <returns>true if the operation is successfull; false otherwise</returns>
        bool EnableConsistency();

        /// <summary>
        /// Disable consistency for parameters of list, numerical and mixed types
        /// </summary>
        /// <returns>true if the operation is successfull; false otherwise</returns>
        bool DisableConsistency();

        /// <summary>
        /// Return the logical address of a parameter
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <returns>Logical address of a parameter</returns>
        ushort getParameterLogicalAddress(string sMnemo);

        /// <summary>
        /// Send a request to create a device description (.pam) file on the product. Need the IUmasMailbox wrapper to work
        /// </summary>
        /// <param name="type">Main category</param>
        /// <param name="subType">Sub category</param>
        /// <param name="version">File version</param>
        /// <param name="subVersion">File sub version</param>
        /// <param name="data">PAM file</param>
        /// <param name="recreated">true if the PAM file has been regenerated; false otherwise</param>
        /// <returns>true if the operation is successfull; false otherwise</returns>
        bool ExportUMAS(byte type, byte subType, byte version, byte subVersion, ref byte[] data, ref bool recreated);

        /// <summary>
        /// Send a request to demand the device description (.pam) file to another product. Analyse the returned file or wait for it. Need the IUmasMailbox wrapper to work
        /// </summary>
        /// <param name="type">Main category</param>
        /// <param name="subType">Sub category</param>
        /// <param name="version">File version</param>
        /// <param name="subVersion">File sub version</param>
        /// <param name="data">PAM file</param>
        /// <param name="analysed">true if the file has been analysed; false otherwise</param>
        /// <returns>true if the operation is successfull; false otherwise</returns>
        bool ImportUMAS(byte type, byte subType, byte version, byte subVersion, byte[] data, ref bool analysed);

        /// <summary>
        /// Value transformation from displayed value to an internal value (int) depending on parameter's type, signed, nb of digit after the comma etc...
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <param name="sDispValue">Displayed value</param>
        /// <returns>Internal value</returns>
        int TransformDisplayedValueToRealValue(string sMnemo, string sDispValue);

        /// <summary>
        /// Value transformation from internal value (int) to a displayed value depending on parameter's type, signed, nb of digit after the comma etc...
        /// </summary>
        /// <param name="sMnemo">Parameter mnemonic</param>
        /// <param name="iRealValue">Internal value</param>
        /// <returns>Displayed value</returns>
        string TransformRealValueToDisplayedValue(string sMnemo, int iRealValue);

        /// <summary>
        /// Get the possible list values of a list parameter
        /// </summary>
        /// <param name="ipam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="logic_address">Logical address of the parameter value</param>
        /// <returns>Possible values</returns>
        int[] get_possible_list_values(System.IntPtr ipam, ushort logic_address);

        /// <summary>
        /// Get the possible list values of a list parameter which might be affected by the customization
        /// </summary>
        /// <param name="ipam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="logic_address">Logical address of the parameter value</param>
        /// <returns>Possible producer values</returns>
        int[] get_producer_affected_values(System.IntPtr ipam, ushort logic_address);  
    }
}
