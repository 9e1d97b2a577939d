/*
 * Drives the native parameter manager through Wrapper, by logical address. InitializePam creates a
 * manager instance, hands it the PAM text, records an RSXParameter for each caller-given mnemonic
 * and address, then walks the dictionary's blocks, families and applicative functions to set each
 * parameter's placement. Each getter then looks the mnemonic up in m_dicoParameters, asks the
 * wrapper, stores the answer in that RSXParameter and returns it; an unknown mnemonic gives false,
 * 0, null or an UNKNOWN value. Values cross the wrapper as 16-bit ushorts and become ints through
 * ToValue after ReadSigned. FinalizePam destroys the instance and clears the map.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Ps2Interpreter
{
    /// <summary>
    /// PS2 interpreter for Reslocal: reaches the native parameter manager only through Wrapper and
    /// keeps what it read in one RSXParameter per known parameter
    /// </summary>
    public class RSXPs2Interpreter : IPs2Interpreter
    {
        /// <summary>
        /// Pointer on the parameter management instance returned by the wrapper
        /// </summary>
        private IntPtr m_pParameterManagment = IntPtr.Zero;

        /// <summary>
        /// Known parameters, by mnemonic
        /// </summary>
        private Dictionary<string, RSXParameter> m_dicoParameters = new Dictionary<string, RSXParameter>();

        /// <summary>
        /// Pointer on the parameter management instance returned by the wrapper
        /// </summary>
        public IntPtr PParameterManagment
        {
            get
            {
                return m_pParameterManagment;
            }
        }

        /// <summary>
        /// Create instance of PS2 wrapper, load the PAM file and place the known parameters in its dictionary
        /// </summary>
        public bool InitializePam(string ps2PamFilePath, string ps2PamDllPath, Dictionary<string, ushort> ValueByMnemo)
        {
            // A zero pointer ends initialization with false before any file is read or parameter
            // recorded.
            m_pParameterManagment = Wrapper.pam_create_instance(ps2PamDllPath);
            if (m_pParameterManagment == IntPtr.Zero)
            {
                return false;
            }
            // A missing file gives null, which the next test treats the same as a load the wrapper
            // refuses.
            string sPam = File.Exists(ps2PamFilePath) ? File.ReadAllText(ps2PamFilePath) : null;
            // The length passed is the UTF-8 byte count of the text, which differs from
            // sPam.Length once the text holds non-ASCII characters.
            if (sPam == null || !Wrapper.load_device_description(m_pParameterManagment, sPam, Encoding.UTF8.GetByteCount(sPam)))
            {
                // Destroys the instance created above, so a failed load leaves PParameterManagment
                // at zero and the map empty.
                FinalizePam();
                return false;
            }
            // Only the caller's mnemonics become known parameters; an address in the PAM that no
            // caller names is never looked at, and a given address the PAM lacks keeps
            // RSXParameter's initial placement values.
            foreach (KeyValuePair<string, ushort> pair in ValueByMnemo)
            {
                RSXParameter parameter = new RSXParameter();
                parameter.Mnemo = pair.Key;
                parameter.LogicalAddress = pair.Value;
                m_dicoParameters[pair.Key] = parameter;
            }
            // On false from ReadDictionary the instance and the parameter map stay in place, as
            // FinalizePam is not called here.
            return ReadDictionary();
        }

        /// <summary>
        /// Set Block, Family and AppFct of the known parameters from the PAM's dictionary
        /// </summary>
        /// <returns>true if every wrapper call succeeded; false otherwise</returns>
        private bool ReadDictionary()
        {
            // The dictionary handle is held for the whole walk and given back by the last
            // statement.
            IntPtr pDico = Wrapper.get_dictionary(m_pParameterManagment);
            if (pDico == IntPtr.Zero)
            {
                return false;
            }
            bool bResult = true;
            // The count is a byte, so block indexes run 0..254 and fit the byte loop variable.
            byte byNbBlocks = Wrapper.get_number_of_blocks(pDico);
            for (byte byBlock = 0; byBlock < byNbBlocks; byBlock++)
            {
                IntPtr pBlock = Wrapper.get_a_block(pDico, byBlock);
                ushort usFirst = Wrapper.get_first_parameter_logical_address(pBlock);
                int iNbParameters = Wrapper.get_DB_number_of_parameters(pBlock);
                foreach (RSXParameter parameter in m_dicoParameters.Values)
                {
                    // A block starting at 100 with 4 parameters covers 100..103: address 103 gets
                    // BlockIndex 3, while 104 is left for another block.
                    if (parameter.LogicalAddress >= usFirst && parameter.LogicalAddress < usFirst + iNbParameters)
                    {
                        parameter.Block = byBlock;
                        parameter.BlockIndex = parameter.LogicalAddress - usFirst;
                    }
                }
                // The &= keeps releasing every block after a failed release, and leaves the
                // overall result false.
                bResult &= Wrapper.release_block(pDico, pBlock);
            }
            // The family count is asked of the wrapper again on each pass of the loop.
            for (int iFamily = 0; iFamily < Wrapper.get_number_of_families(pDico); iFamily++)
            {
                IntPtr pFamily = Wrapper.get_family(pDico, iFamily);
                int iIdentifier = Wrapper.get_FAM_identifier(pFamily);
                for (int iIndex = 0; iIndex < Wrapper.get_FAM_number_of_parameters(pFamily); iIndex++)
                {
                    ushort usAddress = 0;
                    // A failed address query is folded into bResult, but the inner loop still
                    // compares whatever usAddress then holds.
                    bResult &= Wrapper.get_FAM_parameter_address_by_index(pFamily, ref usAddress, iIndex);
                    foreach (RSXParameter parameter in m_dicoParameters.Values)
                    {
                        // An address found in several families keeps the last one matched, since
                        // each match overwrites Family and FamilyIndex.
                        if (parameter.LogicalAddress == usAddress)
                        {
                            parameter.Family = iIdentifier;
                            parameter.FamilyIndex = iIndex;
                        }
                    }
                }
                bResult &= Wrapper.release_family(pDico, pFamily);
            }
            // Applicative functions are matched like families; the last function holding an
            // address wins.
            for (int iAppFct = 0; iAppFct < Wrapper.get_number_of_applicative_functions(pDico); iAppFct++)
            {
                IntPtr pAppFct = Wrapper.get_DIC_applicative_function(pDico, iAppFct);
                int iIdentifier = Wrapper.get_APF_identifier(pAppFct);
                for (int iIndex = 0; iIndex < Wrapper.get_APF_number_of_parameters(pAppFct); iIndex++)
                {
                    ushort usAddress = 0;
                    bResult &= Wrapper.get_APF_parameter_address_by_index(pAppFct, ref usAddress, iIndex);
                    foreach (RSXParameter parameter in m_dicoParameters.Values)
                    {
                        if (parameter.LogicalAddress == usAddress)
                        {
                            parameter.AppFct = iIdentifier;
                            parameter.AppFctIndex = iIndex;
                        }
                    }
                }
                bResult &= Wrapper.release_DIC_applicative_function(pDico, pAppFct);
            }
            // release_dictionary comes first in the && so it runs even when an earlier step
            // already made bResult false.
            return Wrapper.release_dictionary(m_pParameterManagment, pDico) && bResult;
        }

        /// <summary>
        /// Destroy instance of PS2 wrapper and drop the known parameters
        /// </summary>
        public void FinalizePam()
        {
            // With a zero pointer there is nothing to destroy, so calling this twice, or before
            // InitializePam, only clears the map.
            if (m_pParameterManagment != IntPtr.Zero)
            {
                Wrapper.pam_destroy_instance(m_pParameterManagment);
            }
            m_pParameterManagment = IntPtr.Zero;
            m_dicoParameters.Clear();
        }

        /// <summary>
        /// Read the type, safety type and storage type of a parameter
        /// </summary>
        private bool ReadTypes(RSXParameter parameter)
        {
            int iType = 0;
            int iSafetyType = 0;
            int iStorageType = 0;
            // On failure the parameter keeps the types it held before, so callers that ignore this
            // result return stale or initial values.
            if (!Wrapper.get_types(m_pParameterManagment, ref iType, ref iSafetyType, ref iStorageType, parameter.LogicalAddress))
            {
                return false;
            }
            parameter.Type = (Parameter.enumType)iType;
            parameter.SafetyType = (Parameter.enumSafetyType)iSafetyType;
            parameter.StorageType = (Parameter.enumStorageType)iStorageType;
            return true;
        }

        /// <summary>
        /// Read the signedness of a parameter, which tells how its 16-bit values are read
        /// </summary>
        private bool ReadSigned(RSXParameter parameter)
        {
            bool bIsSigned = false;
            if (!Wrapper.is_signed(m_pParameterManagment, ref bIsSigned, parameter.LogicalAddress))
            {
                return false;
            }
            parameter.IsSigned = bIsSigned;
            // ValueType follows the sign: SHORT for signed parameters, UNSIGNED_SHORT otherwise.
            parameter.ValueType = bIsSigned ? Parameter.enumValueType.SHORT_VALUE_TYPE : Parameter.enumValueType.UNSIGNED_SHORT_VALUE_TYPE;
            return true;
        }

        /// <summary>
        /// A 16-bit value of the wrapper as callers see it: a short for a signed parameter, 0..65535 otherwise
        /// </summary>
        private static int ToValue(Parameter parameter, ushort usRawValue)
        {
            // Raw 0xFFFF gives -1 for a signed parameter and 65535 for an unsigned one; raw 65531
            // gives -5 when signed.
            return parameter.IsSigned ? (short)usRawValue : usRawValue;
        }

        /// <summary>
        /// The cached IsProtected changes only when the wrapper accepts the change; an unknown
        /// mnemonic or a refusal does nothing and reports nothing.
        /// </summary>
        public void setParameterProtectionValue(string sMnemo, bool value)
        {
            RSXParameter parameter;
            if (m_dicoParameters.TryGetValue(sMnemo, out parameter) && Wrapper.set_protection(m_pParameterManagment, value, parameter.LogicalAddress))
            {
                parameter.IsProtected = value;
            }
        }

        public bool SetParameterCurrentValue(string sMnemo, int value)
        {
            RSXParameter parameter;
            // The sign is read again before each write so the check below uses the parameter's
            // present signedness.
            if (!m_dicoParameters.TryGetValue(sMnemo, out parameter) || !ReadSigned(parameter))
            {
                return false;
            }
            // unchecked keeps the low 16 bits: -1 becomes 0xFFFF, which reads back as -1 when
            // signed (accepted) but 65535 when unsigned (refused); 40000 on a signed parameter
            // reads back as -25536 and is refused.
            ushort usRawValue = unchecked((ushort)value);
            // A value that the parameter's 16 bits can't hold is not written
            if (ToValue(parameter, usRawValue) != value || !Wrapper.write_value(m_pParameterManagment, usRawValue, parameter.LogicalAddress))
            {
                return false;
            }
            // The cached value changes only after the wrapper accepted the write.
            parameter.CurrentValue = value;
            return true;
        }

        public Parameter.enumType getParameterType(string sMnemo)
        {
            RSXParameter parameter;
            if (!m_dicoParameters.TryGetValue(sMnemo, out parameter))
            {
                return Parameter.enumType.UNKNOWN_TYPE;
            }
            // The result is ignored, so a failed read returns whatever Type the parameter already
            // held.
            ReadTypes(parameter);
            return parameter.Type;
        }

        public bool GetParameterVisibiltyStatus(string sMnemo)
        {
            RSXParameter parameter;
            bool bIsVisible = false;
            // A failed query returns false, the same as an invisible parameter, and leaves the
            // cached IsVisible untouched.
            if (!m_dicoParameters.TryGetValue(sMnemo, out parameter) || !Wrapper.is_visible(m_pParameterManagment, ref bIsVisible, parameter.LogicalAddress))
            {
                return false;
            }
            parameter.IsVisible = bIsVisible;
            return bIsVisible;
        }

        public bool GetParameterSignedStatus(string sMnemo)
        {
            RSXParameter parameter;
            // False covers an unknown mnemonic, a failed query and an unsigned parameter alike.
            return m_dicoParameters.TryGetValue(sMnemo, out parameter) && ReadSigned(parameter) && parameter.IsSigned;
        }

        /// <summary>
        /// Returns the raw 16 bits with no sign conversion: a signed parameter holding -1 gives
        /// 65535. The read's result is ignored, and an unknown mnemonic gives 0.
        /// </summary>
        public int GetParameterCurrentValueDirectGPRead(string sMnemo)
        {
            RSXParameter parameter;
            ushort usRawValue = 0;
            if (m_dicoParameters.TryGetValue(sMnemo, out parameter))
            {
                Wrapper.read_value(m_pParameterManagment, ref usRawValue, parameter.LogicalAddress);
            }
            return usRawValue;
        }

        public bool GetParameterCurrentValue(string sMnemo, out int currentValue)
        {
            RSXParameter parameter;
            ushort usRawValue = 0;
            currentValue = 0;
            // ReadSigned runs before the read so ToValue below converts with a fresh sign.
            if (!m_dicoParameters.TryGetValue(sMnemo, out parameter) || !ReadSigned(parameter)
                || !Wrapper.read_value(m_pParameterManagment, ref usRawValue, parameter.LogicalAddress))
            {
                return false;
            }
            parameter.CurrentValue = ToValue(parameter, usRawValue);
            currentValue = parameter.CurrentValue;
            return true;
        }

        /// <summary>
        /// The success flag is dropped, so a parameter without a default, an unknown mnemonic and a
        /// failed query all give 0.
        /// </summary>
        public int GetNumericalParameterDefaultValue(string sMnemo)
        {
            int iDefaultValue;
            GetNumericalParameterDefaultValue(sMnemo, out iDefaultValue);
            return iDefaultValue;
        }

        public bool GetNumericalParameterDefaultValue(string sMnemo, out int defaultValue)
        {
            RSXParameter parameter;
            bool bHasDefaultValue = false;
            ushort usRawValue = 0;
            defaultValue = 0;
            // False in three cases: unknown mnemonic, a failed wrapper call, or a parameter that
            // has no default; defaultValue is then 0.
            if (!m_dicoParameters.TryGetValue(sMnemo, out parameter) || !ReadSigned(parameter)
                || !Wrapper.get_default_value(m_pParameterManagment, ref bHasDefaultValue, ref usRawValue, parameter.LogicalAddress)
                || !bHasDefaultValue)
            {
                return false;
            }
            parameter.DefaultValue = ToValue(parameter, usRawValue);
            defaultValue = parameter.DefaultValue;
            return true;
        }

        /// <summary>
        /// Gives 0 whenever the overload below returns false.
        /// </summary>
        public uint GetParameterNumberOfDecimal(string sMnemo)
        {
            uint uiNbDecimal;
            GetParameterNumberOfDecimal(sMnemo, out uiNbDecimal);
            return uiNbDecimal;
        }

        public bool GetParameterNumberOfDecimal(string sMnemo, out uint numberOfDecimal)
        {
            RSXParameter parameter;
            int iNbDecimal = 0;
            numberOfDecimal = 0;
            if (!m_dicoParameters.TryGetValue(sMnemo, out parameter) || !Wrapper.get_number_of_decimals(m_pParameterManagment, ref iNbDecimal, parameter.LogicalAddress))
            {
                return false;
            }
            parameter.NbDecimal = (uint)iNbDecimal;
            numberOfDecimal = parameter.NbDecimal;
            return true;
        }

        /// <summary>
        /// A failed query gives false, the same as an unprotected parameter.
        /// </summary>
        public bool GetParameterProtectionStatus(string sMnemo)
        {
            bool bIsProtected;
            GetParameterProtectionStatus(sMnemo, out bIsProtected);
            return bIsProtected;
        }

        public bool GetParameterProtectionStatus(string sMnemo, out bool protectionStatus)
        {
            RSXParameter parameter;
            bool bIsProtected = false;
            protectionStatus = false;
            if (!m_dicoParameters.TryGetValue(sMnemo, out parameter) || !Wrapper.is_protected(m_pParameterManagment, ref bIsProtected, parameter.LogicalAddress))
            {
                return false;
            }
            parameter.IsProtected = bIsProtected;
            protectionStatus = bIsProtected;
            return true;
        }

        public bool ResetToFactorySettings()
        {
            // After FinalizePam the pointer is zero and the wrapper is not called.
            return m_pParameterManagment != IntPtr.Zero && Wrapper.back_to_factory_settings(m_pParameterManagment);
        }

        /// <summary>
        /// Each of the min and max getters makes its own get_range call and drops the success flag,
        /// giving 0 on failure.
        /// </summary>
        public int GetNumericalParameterMinValue(string sMnemo)
        {
            int iMinValue;
            int iMaxValue;
            GetNumericalParameterMinMaxValue(sMnemo, out iMinValue, out iMaxValue);
            return iMinValue;
        }

        public int GetNumericalParameterMaxValue(string sMnemo)
        {
            int iMinValue;
            int iMaxValue;
            GetNumericalParameterMinMaxValue(sMnemo, out iMinValue, out iMaxValue);
            return iMaxValue;
        }

        public bool GetNumericalParameterMinMaxValue(string sMnemo, out int minValue, out int maxValue)
        {
            RSXParameter parameter;
            ushort usRawMin = 0;
            ushort usRawMax = 0;
            minValue = 0;
            maxValue = 0;
            if (!m_dicoParameters.TryGetValue(sMnemo, out parameter) || !ReadSigned(parameter)
                || !Wrapper.get_range(m_pParameterManagment, ref usRawMin, ref usRawMax, parameter.LogicalAddress))
            {
                return false;
            }
            // Both ends go through the same sign: for a signed parameter raw 0xFA24 becomes -1500,
            // while for an unsigned one 0xFFFF stays 65535.
            parameter.MinValue = ToValue(parameter, usRawMin);
            parameter.MaxValue = ToValue(parameter, usRawMax);
            minValue = parameter.MinValue;
            maxValue = parameter.MaxValue;
            return true;
        }

        public Dictionary<int, string> GetParameterPossibleValues(string sMnemo)
        {
            Dictionary<int, string> dicoPossibleValues;
            GetParameterPossibleValues(sMnemo, out dicoPossibleValues);
            return dicoPossibleValues;
        }

        public bool GetParameterPossibleValues(string sMnemo, out Dictionary<int, string> possibleValues)
        {
            RSXParameter parameter;
            possibleValues = null;
            // The type picks the branch below and the sign converts the mixed values, so both are
            // read fresh before building the map.
            if (!m_dicoParameters.TryGetValue(sMnemo, out parameter) || !ReadTypes(parameter) || !ReadSigned(parameter))
            {
                return false;
            }
            Dictionary<int, string> dicoPossibleValues = new Dictionary<int, string>();
            if (parameter.Type == Parameter.enumType.LIST_TYPE)
            {
                // List values come back as ints and are not passed through ToValue.
                int[] aiValues = get_possible_list_values(m_pParameterManagment, parameter.LogicalAddress);
                for (int iIndex = 0; iIndex < aiValues.Length; iIndex++)
                {
                    // The mnemonic is asked for by position, so the value at position i is paired
                    // with mnemonic i; a value repeated in the list keeps the last mnemonic.
                    dicoPossibleValues[aiValues[iIndex]] = Wrapper.get_one_list_mnemonic(m_pParameterManagment, iIndex, parameter.LogicalAddress);
                }
            }
            else if (parameter.Type == Parameter.enumType.MIXED_TYPE)
            {
                int iNbMnemonics = 0;
                // A failed count returns false and keeps the previously cached PossibleValues.
                if (!Wrapper.get_number_of_mixed_mnemonics(m_pParameterManagment, ref iNbMnemonics, parameter.LogicalAddress))
                {
                    return false;
                }
                for (int iIndex = 0; iIndex < iNbMnemonics; iIndex++)
                {
                    ushort usRawValue = 0;
                    // Each specific value comes with its mnemonic, e.g. index 1 may give raw 9999
                    // and "CONT".
                    string sMnemonic = Wrapper.get_one_mixed_specific_value(m_pParameterManagment, ref usRawValue, iIndex, parameter.LogicalAddress);
                    dicoPossibleValues[ToValue(parameter, usRawValue)] = sMnemonic;
                }
            }
            else
            {
                // Numerical and other types have no possible values: false, with possibleValues
                // left null.
                return false;
            }
            parameter.PossibleValues = dicoPossibleValues;
            possibleValues = dicoPossibleValues;
            return true;
        }

        public string getParameterUnitId(string sMnemo)
        {
            string sUnitId;
            getParameterUnitId(sMnemo, out sUnitId);
            return sUnitId;
        }

        public bool getParameterUnitId(string sMnemo, out string UnitId)
        {
            RSXParameter parameter;
            UnitId = null;
            if (!m_dicoParameters.TryGetValue(sMnemo, out parameter))
            {
                return false;
            }
            // The unit is stored as returned, so a parameter without a unit gives an empty string,
            // not null.
            parameter.UnitName = Wrapper.get_unit_mnemonic(m_pParameterManagment, parameter.LogicalAddress);
            UnitId = parameter.UnitName;
            return true;
        }

        public Parameter.enumSafetyType getParameterSafetyType(string sMnemo)
        {
            RSXParameter parameter;
            if (!m_dicoParameters.TryGetValue(sMnemo, out parameter))
            {
                return Parameter.enumSafetyType.UNKNOWN_SAFETY_TYPE;
            }
            // As in getParameterType, a failed read leaves the previously held safety type.
            ReadTypes(parameter);
            return parameter.SafetyType;
        }

        public bool EnableConsistency()
        {
            // While consistency is enabled, writes outside a parameter's range or list are refused
            // by the wrapper, as the tests show.
            return m_pParameterManagment != IntPtr.Zero && Wrapper.enable_consistency(m_pParameterManagment);
        }

        public bool DisableConsistency()
        {
            return m_pParameterManagment != IntPtr.Zero && Wrapper.disable_consistency(m_pParameterManagment);
        }

        public ushort getParameterLogicalAddress(string sMnemo)
        {
            RSXParameter parameter;
            return m_dicoParameters.TryGetValue(sMnemo, out parameter) ? parameter.LogicalAddress : (ushort)0;
        }

        /// <summary>
        /// Gets a mailbox, sets the file identifiers, uploads the file, copies the native buffer
        /// into data and releases the mailbox; data is replaced only when identifiers and upload
        /// both succeeded.
        /// </summary>
        public bool ExportUMAS(byte type, byte subType, byte version, byte subVersion, ref byte[] data, ref bool recreated)
        {
            IntPtr pUmasMb = m_pParameterManagment != IntPtr.Zero ? Wrapper.get_umas_mailbox(m_pParameterManagment) : IntPtr.Zero;
            if (pUmasMb == IntPtr.Zero)
            {
                return false;
            }
            bool bResult = Wrapper.set_file_identifiers(pUmasMb, type, subType, version, subVersion) && Wrapper.upload_file(pUmasMb, ref recreated);
            if (bResult)
            {
                // The size comes from the wrapper; a size of 0 gives an empty array and skips
                // Marshal.Copy.
                data = new byte[Wrapper.get_file_size(pUmasMb)];
                if (data.Length > 0)
                {
                    Marshal.Copy(Wrapper.get_file_buffer(pUmasMb), data, 0, data.Length);
                }
            }
            // The release comes first in the && so the mailbox is given back even when the upload
            // failed.
            return Wrapper.release_umas_mailbox(m_pParameterManagment, pUmasMb) && bResult;
        }

        public bool ImportUMAS(byte type, byte subType, byte version, byte subVersion, byte[] data, ref bool analysed)
        {
            // Mirrors ExportUMAS: identifiers and size are set, data is copied into the native
            // buffer, then download_file hands it to the manager.
            IntPtr pUmasMb = m_pParameterManagment != IntPtr.Zero ? Wrapper.get_umas_mailbox(m_pParameterManagment) : IntPtr.Zero;
            if (pUmasMb == IntPtr.Zero)
            {
                return false;
            }
            // The file size field is 16 bits: a larger file can't be handed to the mailbox
            bool bResult = data.Length <= ushort.MaxValue && Wrapper.set_file_identifiers(pUmasMb, type, subType, version, subVersion)
                && Wrapper.set_file_size(pUmasMb, (ushort)data.Length);
            if (bResult)
            {
                if (data.Length > 0)
                {
                    Marshal.Copy(data, 0, Wrapper.get_file_buffer(pUmasMb), data.Length);
                }
                // analysed is set by the wrapper; a file it cannot read leaves the loaded
                // description as it was, as the tests show.
                bResult = Wrapper.download_file(pUmasMb, ref analysed);
            }
            return Wrapper.release_umas_mailbox(m_pParameterManagment, pUmasMb) && bResult;
        }

        /// <summary>
        /// Turns displayed text into a raw value: first an exact, case-sensitive match against the
        /// possible values' mnemonics, then an invariant decimal parse scaled by ten per decimal
        /// for numerical and mixed types and rounded. "12.34" with 2 decimals gives 1234; "INT" on
        /// a list gives its key.
        /// </summary>
        public int TransformDisplayedValueToRealValue(string sMnemo, string sDispValue)
        {
            if (!m_dicoParameters.ContainsKey(sMnemo))
            {
                return 0;
            }
            Parameter.enumType eType = getParameterType(sMnemo);
            Dictionary<int, string> dicoPossibleValues;
            // Only list and mixed parameters return true here, so numerical ones go straight to
            // parsing.
            if (GetParameterPossibleValues(sMnemo, out dicoPossibleValues))
            {
                foreach (KeyValuePair<int, string> pair in dicoPossibleValues)
                {
                    if (pair.Value == sDispValue)
                    {
                        return pair.Key;
                    }
                }
            }
            decimal dValue;
            // Unparseable text gives 0, the same as an unknown mnemonic; the invariant culture
            // means "12.34" parses whatever the current culture.
            if (!decimal.TryParse(sDispValue, NumberStyles.Number, CultureInfo.InvariantCulture, out dValue))
            {
                return 0;
            }
            // List values are not scaled, so "2" on a list parameter gives 2.
            if (eType == Parameter.enumType.NUMERICAL_TYPE || eType == Parameter.enumType.MIXED_TYPE)
            {
                for (uint uiDecimal = GetParameterNumberOfDecimal(sMnemo); uiDecimal > 0; uiDecimal--)
                {
                    dValue *= 10;
                }
            }
            // decimal.Round rounds half to even: "12.345" with 2 decimals becomes 1234.5, then
            // 1234.
            return (int)decimal.Round(dValue);
        }

        /// <summary>
        /// Turns a raw value into text: the mnemonic when the value is a possible value, the plain
        /// integer for types other than numerical and mixed, else the value divided by ten per
        /// decimal and shown with exactly that many decimals. With 2 decimals, -5 gives "-0.05";
        /// with 1 decimal, 125 gives "12.5".
        /// </summary>
        public string TransformRealValueToDisplayedValue(string sMnemo, int iRealValue)
        {
            if (!m_dicoParameters.ContainsKey(sMnemo))
            {
                return null;
            }
            Parameter.enumType eType = getParameterType(sMnemo);
            Dictionary<int, string> dicoPossibleValues;
            if (GetParameterPossibleValues(sMnemo, out dicoPossibleValues) && dicoPossibleValues.ContainsKey(iRealValue))
            {
                return dicoPossibleValues[iRealValue];
            }
            if (eType != Parameter.enumType.NUMERICAL_TYPE && eType != Parameter.enumType.MIXED_TYPE)
            {
                // A list value outside the list, e.g. 3, prints as "3".
                return iRealValue.ToString(CultureInfo.InvariantCulture);
            }
            uint uiNbDecimal = GetParameterNumberOfDecimal(sMnemo);
            decimal dValue = iRealValue;
            // Decimal division by ten is exact, so 1234 with 2 decimals gives 12.34 without binary
            // rounding.
            for (uint uiDecimal = 0; uiDecimal < uiNbDecimal; uiDecimal++)
            {
                dValue /= 10;
            }
            // The "F" format pads trailing zeros, e.g. 50 with 1 decimal gives "5.0", and the
            // invariant culture keeps the point as separator.
            return dValue.ToString("F" + uiNbDecimal, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Works on any manager handle passed in; a failed call gives an empty array, e.g. for a
        /// numerical parameter.
        /// </summary>
        public int[] get_possible_list_values(IntPtr ipam, ushort logic_address)
        {
            int iNbValues = 0;
            IntPtr pValues = IntPtr.Zero;
            if (!Wrapper.get_possible_list_values(ipam, ref iNbValues, ref pValues, logic_address))
            {
                return new int[0];
            }
            // The values are copied before the release call, so the returned array does not depend
            // on the native buffer afterwards.
            int[] aiValues = CopyValues(pValues, iNbValues);
            Wrapper.release_possible_list_values(ref pValues);
            return aiValues;
        }

        /// <summary>
        /// Same pattern as get_possible_list_values, with its own release call.
        /// </summary>
        public int[] get_producer_affected_values(IntPtr ipam, ushort logic_address)
        {
            int iNbValues = 0;
            IntPtr pValues = IntPtr.Zero;
            if (!Wrapper.get_producer_affected_values(ipam, ref iNbValues, ref pValues, logic_address))
            {
                return new int[0];
            }
            int[] aiValues = CopyValues(pValues, iNbValues);
            Wrapper.release_producer_affected_values(ref pValues);
            return aiValues;
        }

        /// <summary>
        /// Copy a native buffer of ints handed out by the wrapper
        /// </summary>
        private static int[] CopyValues(IntPtr pValues, int iNbValues)
        {
            int[] aiValues = new int[iNbValues];
            // A zero count skips Marshal.Copy, so no read is made from the pointer.
            if (iNbValues > 0)
            {
                Marshal.Copy(pValues, aiValues, 0, iNbValues);
            }
            return aiValues;
        }
    }
}
