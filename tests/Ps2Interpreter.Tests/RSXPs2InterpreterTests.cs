/*
 * Exercises RSXPs2Interpreter and Wrapper end to end: each test writes PAM text to a temporary
 * file, loads it with five mnemonics at fixed addresses, and checks what comes back. xUnit builds
 * a new class instance per test, so each test has its own file and interpreter, and Dispose
 * finalizes the interpreter and deletes the file after it. Tests cover loading and its failures,
 * types and ranges, list and mixed values, reads and writes with 16-bit sign handling, protection,
 * factory reset, consistency, UMAS export and import, formatting under a non-invariant culture,
 * and unknown mnemonics.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Ps2Interpreter;
using Xunit;

namespace Ps2Interpreter.Tests
{
    /// <summary>
    /// The jobs of the interpreter, through RSXPs2Interpreter, Wrapper and the native stand-in
    /// </summary>
    public class RSXPs2InterpreterTests : IDisposable
    {
        /// <summary>
        /// Two blocks (100..103 and 200), a family and an applicative function
        /// </summary>
        private const string PAM =
            "P 100 ACC 1 2 1 0 1 9999 30 1 s 1 0\n" +
            "P 101 SPD 1 2 1 1 -1500 1500 -5 2 Hz 0 0\n" +
            "P 102 CFG 2 3 2 0 0 2 0 0 - 1 0 0=STD 1=INT 2=EXT*\n" +
            "P 103 TDC 3 2 1 0 1 600 0 1 s 1 0 0=NO 9999=CONT\n" +
            "P 200 LFR 1 1 0 0 0 65535 - 0 - 1 0\n" +
            "F 7 100 101\n" +
            "A 10 Motion 103 101\n";

        /// <summary>
        /// GetTempFileName creates an empty file at once; Dispose deletes it.
        /// </summary>
        private readonly string m_sPamPath = Path.GetTempFileName();

        private readonly RSXPs2Interpreter m_interpreter = new RSXPs2Interpreter();

        /// <summary>
        /// Resolved next to the test binaries, as the example resolves it next to its executable.
        /// </summary>
        private static readonly string DllPath = Path.Combine(AppContext.BaseDirectory, Wrapper.wrapperPath);

        public void Dispose()
        {
            // Runs before the delete; on a zero pointer it only clears the map.
            m_interpreter.FinalizePam();
            File.Delete(m_sPamPath);
        }

        /// <summary>
        /// Rewrites the file on each call so a test can load variants of the text; the
        /// mnemonic-to-address map is the same each time.
        /// </summary>
        private bool Load(string sPam)
        {
            File.WriteAllText(m_sPamPath, sPam);
            Dictionary<string, ushort> dicoAddresses = new Dictionary<string, ushort>
            {
                { "ACC", 100 }, { "SPD", 101 }, { "CFG", 102 }, { "TDC", 103 }, { "LFR", 200 },
            };
            return m_interpreter.InitializePam(m_sPamPath, DllPath, dicoAddresses);
        }

        [Fact]
        public void LoadsAndReleasesDescription()
        {
            Assert.True(Load(PAM));
            Assert.NotEqual(IntPtr.Zero, m_interpreter.PParameterManagment);
            m_interpreter.FinalizePam();
            Assert.Equal(IntPtr.Zero, m_interpreter.PParameterManagment);
            // After FinalizePam the map is empty, so even a mnemonic loaded before gives
            // UNKNOWN_TYPE.
            Assert.Equal(Parameter.enumType.UNKNOWN_TYPE, m_interpreter.getParameterType("ACC"));
        }

        [Fact]
        public void InitializeRefusesMissingFilesAndBrokenPam()
        {
            // A missing PAM file: the instance is created, then destroyed, and false returned.
            Assert.False(m_interpreter.InitializePam(m_sPamPath + ".missing", DllPath, new Dictionary<string, ushort>()));
            File.WriteAllText(m_sPamPath, PAM);
            // A missing library path: no instance is created at all.
            Assert.False(m_interpreter.InitializePam(m_sPamPath, DllPath + ".missing", new Dictionary<string, ushort>()));
            // Appending a P line the loader rejects, whether it has the usual field count with
            // other values or too few fields, makes the whole load fail.
            Assert.False(Load(PAM + "P 300 BAD 9 0 0 0 0 1 0 0 - 1 0\n"));
            Assert.False(Load(PAM + "P 300 BAD 1 0 0\n"));
            // Zero here shows the last failed load gave its instance back.
            Assert.Equal(IntPtr.Zero, m_interpreter.PParameterManagment);
        }

        [Fact]
        public void DescribesParameters()
        {
            Assert.True(Load(PAM));
            // The raw handle lets the test call Wrapper directly alongside the interpreter.
            IntPtr pPam = m_interpreter.PParameterManagment;
            Assert.Equal(Parameter.enumType.LIST_TYPE, m_interpreter.getParameterType("CFG"));
            Assert.Equal(Parameter.enumSafetyType.CONFIG_SAFETY_TYPE, m_interpreter.getParameterSafetyType("CFG"));
            Assert.True(m_interpreter.GetParameterVisibiltyStatus("ACC"));
            Assert.False(m_interpreter.GetParameterVisibiltyStatus("SPD"));
            Assert.True(m_interpreter.GetParameterSignedStatus("SPD"));
            Assert.False(m_interpreter.GetParameterSignedStatus("ACC"));
            Assert.Equal(2u, m_interpreter.GetParameterNumberOfDecimal("SPD"));
            uint uiNbDecimal;
            Assert.True(m_interpreter.GetParameterNumberOfDecimal("ACC", out uiNbDecimal));
            Assert.Equal(1u, uiNbDecimal);
            Assert.Equal("Hz", m_interpreter.getParameterUnitId("SPD"));
            string sUnit;
            Assert.True(m_interpreter.getParameterUnitId("CFG", out sUnit));
            // A parameter without a unit gives an empty string and true.
            Assert.Equal("", sUnit);
            Assert.Equal(103, m_interpreter.getParameterLogicalAddress("TDC"));
            // Direct Wrapper queries take a logical address, not a mnemonic.
            Assert.Equal("LFR", Wrapper.get_mnemonic(pPam, 200));
            Assert.Equal("s", Wrapper.get_unit_mnemonic(pPam, 100));
            Assert.Equal("EXT", Wrapper.get_one_list_mnemonic(pPam, 2, 102));
            ushort usValue = 0;
            Assert.Equal("CONT", Wrapper.get_one_mixed_specific_value(pPam, ref usValue, 1, 103));
            // The mixed value comes back through the ref argument beside its mnemonic.
            Assert.Equal(9999, usValue);
            // The test takes its own dictionary handle and gives back both it and the function
            // handle.
            IntPtr pDico = Wrapper.get_dictionary(pPam);
            IntPtr pAppFct = Wrapper.get_DIC_applicative_function(pDico, 0);
            Assert.Equal("Motion", Wrapper.get_name(pAppFct));
            Assert.True(Wrapper.release_DIC_applicative_function(pDico, pAppFct));
            Assert.True(Wrapper.release_dictionary(pPam, pDico));
        }

        [Fact]
        public void GivesLimitsAndDefaultSignedOrNot()
        {
            Assert.True(Load(PAM));
            int iMin;
            int iMax;
            Assert.True(m_interpreter.GetNumericalParameterMinMaxValue("SPD", out iMin, out iMax));
            // SPD is signed, so its raw lower bound reads as -1500.
            Assert.Equal(-1500, iMin);
            Assert.Equal(1500, iMax);
            Assert.Equal(1, m_interpreter.GetNumericalParameterMinValue("ACC"));
            // LFR is unsigned, so its upper bound reads as 65535 rather than -1.
            Assert.Equal(65535, m_interpreter.GetNumericalParameterMaxValue("LFR"));
            Assert.Equal(-5, m_interpreter.GetNumericalParameterDefaultValue("SPD"));
            int iDefault;
            Assert.True(m_interpreter.GetNumericalParameterDefaultValue("ACC", out iDefault));
            Assert.Equal(30, iDefault);
            // LFR has no default, so the call returns false.
            Assert.False(m_interpreter.GetNumericalParameterDefaultValue("LFR", out iDefault));
        }

        [Fact]
        public void GivesPossibleValuesOfListAndMixed()
        {
            Assert.True(Load(PAM));
            Assert.Equal(new Dictionary<int, string> { { 0, "STD" }, { 1, "INT" }, { 2, "EXT" } }, m_interpreter.GetParameterPossibleValues("CFG"));
            Dictionary<int, string> dicoMixed;
            Assert.True(m_interpreter.GetParameterPossibleValues("TDC", out dicoMixed));
            Assert.Equal(new Dictionary<int, string> { { 0, "NO" }, { 9999, "CONT" } }, dicoMixed);
            // ACC is numerical, so it has no possible values.
            Assert.False(m_interpreter.GetParameterPossibleValues("ACC", out dicoMixed));
            IntPtr pPam = m_interpreter.PParameterManagment;
            Assert.Equal(new[] { 0, 1, 2 }, m_interpreter.get_possible_list_values(pPam, 102));
            Assert.Equal(new[] { 2 }, m_interpreter.get_producer_affected_values(pPam, 102));
            // A numerical parameter gives an empty array, not null.
            Assert.Empty(m_interpreter.get_possible_list_values(pPam, 100));
        }

        [Fact]
        public void ReadsAndWritesCurrentValues()
        {
            Assert.True(Load(PAM));
            int iValue;
            Assert.True(m_interpreter.GetParameterCurrentValue("SPD", out iValue));
            // Before any write, SPD's current value equals its default -5.
            Assert.Equal(-5, iValue);
            Assert.True(m_interpreter.SetParameterCurrentValue("SPD", -1));
            Assert.True(m_interpreter.GetParameterCurrentValue("SPD", out iValue));
            Assert.Equal(-1, iValue);
            // The direct read skips sign conversion, so -1 shows as 0xFFFF.
            Assert.Equal(0xFFFF, m_interpreter.GetParameterCurrentValueDirectGPRead("SPD"));
            Assert.True(m_interpreter.SetParameterCurrentValue("LFR", 65535));
            Assert.True(m_interpreter.GetParameterCurrentValue("LFR", out iValue));
            Assert.Equal(65535, iValue);
            // -1 cannot be held by unsigned LFR and is refused before reaching the wrapper.
            Assert.False(m_interpreter.SetParameterCurrentValue("LFR", -1));
            Assert.True(m_interpreter.SetParameterCurrentValue("TDC", 9999));
            // TDC takes both its specific value 9999 and 600, while CFG refuses 3, which is not in
            // its list.
            Assert.True(m_interpreter.SetParameterCurrentValue("TDC", 600));
            Assert.False(m_interpreter.SetParameterCurrentValue("CFG", 3));
        }

        [Fact]
        public void ProtectionRefusesWrites()
        {
            Assert.True(Load(PAM));
            m_interpreter.setParameterProtectionValue("ACC", true);
            Assert.True(m_interpreter.GetParameterProtectionStatus("ACC"));
            // While protected, ACC refuses a value that is otherwise accepted once protection is
            // removed.
            Assert.False(m_interpreter.SetParameterCurrentValue("ACC", 50));
            m_interpreter.setParameterProtectionValue("ACC", false);
            bool bProtected;
            Assert.True(m_interpreter.GetParameterProtectionStatus("ACC", out bProtected));
            Assert.False(bProtected);
            Assert.True(m_interpreter.SetParameterCurrentValue("ACC", 50));
        }

        [Fact]
        public void FactoryResetGivesDefaultsBack()
        {
            Assert.True(Load(PAM));
            Assert.True(m_interpreter.SetParameterCurrentValue("ACC", 50));
            Assert.True(m_interpreter.SetParameterCurrentValue("LFR", 7));
            Assert.True(m_interpreter.ResetToFactorySettings());
            int iValue;
            Assert.True(m_interpreter.GetParameterCurrentValue("ACC", out iValue));
            // ACC comes back to its default 30, while LFR, which has no default, keeps the 7
            // written before.
            Assert.Equal(30, iValue);
            Assert.True(m_interpreter.GetParameterCurrentValue("LFR", out iValue));
            Assert.Equal(7, iValue);
        }

        [Fact]
        public void ConsistencyRefusesOutOfRangeWritesOnlyWhileEnabled()
        {
            Assert.True(Load(PAM));
            // -1501 is below SPD's minimum and 601 above TDC's maximum; both are refused since
            // consistency is on right after loading.
            Assert.False(m_interpreter.SetParameterCurrentValue("SPD", -1501));
            Assert.False(m_interpreter.SetParameterCurrentValue("TDC", 601));
            Assert.True(m_interpreter.DisableConsistency());
            Assert.True(m_interpreter.SetParameterCurrentValue("SPD", -1501));
            // With consistency off, out-of-range and out-of-list values are accepted.
            Assert.True(m_interpreter.SetParameterCurrentValue("CFG", 3));
            Assert.True(m_interpreter.EnableConsistency());
            // Re-enabling brings the check back: 0 is below ACC's minimum of 1.
            Assert.False(m_interpreter.SetParameterCurrentValue("ACC", 0));
            int iValue;
            Assert.True(m_interpreter.GetParameterCurrentValue("SPD", out iValue));
            // A value written while consistency was off stays in place after it is re-enabled.
            Assert.Equal(-1501, iValue);
        }

        [Fact]
        public void ExportsAndImportsThePamFile()
        {
            Assert.True(Load(PAM));
            Assert.True(m_interpreter.SetParameterCurrentValue("ACC", 50));
            byte[] data = null;
            bool bRecreated = false;
            Assert.True(m_interpreter.ExportUMAS(1, 2, 3, 4, ref data, ref bRecreated));
            Assert.True(bRecreated);
            string sExported = Encoding.UTF8.GetString(data);
            // The export gives the description as PAM text, with the SPD line as loaded.
            Assert.Contains("P 101 SPD 1 2 1 1 -1500 1500 -5 2 Hz 0 0\n", sExported);

            bool bAnalysed = true;
            // Text the loader cannot read is refused, analysed comes back false and ACC keeps its
            // maximum of 9999.
            Assert.False(m_interpreter.ImportUMAS(1, 2, 3, 4, Encoding.UTF8.GetBytes("X broken\n"), ref bAnalysed));
            Assert.False(bAnalysed);
            Assert.Equal(9999, m_interpreter.GetNumericalParameterMaxValue("ACC"));

            // The changed ACC line is imported: afterwards ACC's maximum reads 500 and its current
            // value 40, not the 50 written before the export.
            Assert.True(m_interpreter.ImportUMAS(1, 2, 3, 4, Encoding.UTF8.GetBytes(sExported.Replace(" 9999 30 ", " 500 40 ")), ref bAnalysed));
            Assert.True(bAnalysed);
            Assert.Equal(500, m_interpreter.GetNumericalParameterMaxValue("ACC"));
            int iValue;
            Assert.True(m_interpreter.GetParameterCurrentValue("ACC", out iValue));
            Assert.Equal(40, iValue);
            // The producer-affected values of CFG are the same after the round trip.
            Assert.Equal(new[] { 2 }, m_interpreter.get_producer_affected_values(m_interpreter.PParameterManagment, 102));
        }

        [Fact]
        public void TransformsValuesBothWaysWhateverTheCulture()
        {
            Assert.True(Load(PAM));
            CultureInfo previous = CultureInfo.CurrentCulture;
            // fr-FR uses a comma as decimal separator, so passing here shows both conversions
            // ignore the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                Assert.Equal("-0.05", m_interpreter.TransformRealValueToDisplayedValue("SPD", -5));
                Assert.Equal("12.34", m_interpreter.TransformRealValueToDisplayedValue("SPD", 1234));
                Assert.Equal("5.0", m_interpreter.TransformRealValueToDisplayedValue("ACC", 50));
                Assert.Equal(1234, m_interpreter.TransformDisplayedValueToRealValue("SPD", "12.34"));
                Assert.Equal(-5, m_interpreter.TransformDisplayedValueToRealValue("SPD", "-0.05"));
                Assert.Equal("EXT", m_interpreter.TransformRealValueToDisplayedValue("CFG", 2));
                Assert.Equal(1, m_interpreter.TransformDisplayedValueToRealValue("CFG", "INT"));
                Assert.Equal("CONT", m_interpreter.TransformRealValueToDisplayedValue("TDC", 9999));
                Assert.Equal("12.5", m_interpreter.TransformRealValueToDisplayedValue("TDC", 125));
                Assert.Equal(0, m_interpreter.TransformDisplayedValueToRealValue("TDC", "NO"));
                Assert.Equal("70000", m_interpreter.TransformRealValueToDisplayedValue("LFR", 70000));
            }
            finally
            {
                // Restored in finally so a failed assertion does not leave fr-FR on the thread for
                // later tests.
                CultureInfo.CurrentCulture = previous;
            }
        }

        [Fact]
        public void UnknownMnemonicGivesDefaults()
        {
            Assert.True(Load(PAM));
            int iValue;
            bool bStatus = true;
            Assert.False(m_interpreter.SetParameterCurrentValue("XYZ", 1));
            Assert.False(m_interpreter.GetParameterCurrentValue("XYZ", out iValue));
            Assert.False(m_interpreter.GetNumericalParameterMinMaxValue("XYZ", out iValue, out iValue));
            Assert.False(m_interpreter.GetParameterProtectionStatus("XYZ", out bStatus));
            // An unknown mnemonic makes the protection setter do nothing and raise nothing.
            m_interpreter.setParameterProtectionValue("XYZ", true);
            // The single-result overloads give null for unknown mnemonics, where the flagged ones
            // give false.
            Assert.Null(m_interpreter.GetParameterPossibleValues("XYZ"));
            Assert.Null(m_interpreter.getParameterUnitId("XYZ"));
            Assert.Null(m_interpreter.TransformRealValueToDisplayedValue("XYZ", 1));
            Assert.Equal(0, m_interpreter.TransformDisplayedValueToRealValue("XYZ", "12"));
            Assert.Equal(0, m_interpreter.GetParameterCurrentValueDirectGPRead("XYZ"));
            Assert.Equal(0, m_interpreter.getParameterLogicalAddress("XYZ"));
            Assert.Equal(Parameter.enumSafetyType.UNKNOWN_SAFETY_TYPE, m_interpreter.getParameterSafetyType("XYZ"));
        }
    }
}
