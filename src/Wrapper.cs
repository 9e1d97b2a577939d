using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Runtime.InteropServices;

namespace Ps2Interpreter
{
    /// <summary>
    /// Static P/Invoke surface of the native wrapper. Every IntPtr handle obtained from a get_ call
    /// must be handed back to its matching release_ call on the same owner (manager or dictionary)
    /// and must not be used after release or after pam_destroy_instance.
    /// </summary>
    public class Wrapper
    {
        /// <summary>
        /// Resolved by the normal DLL search path at the first call, so the file must be next to
        /// the executable or on the path; each extern uses the default calling convention and ANSI
        /// string marshalling.
        /// </summary>
        public const string wrapperPath = "ATV71PS2Wrapper.dll";

        /// <summary>
        /// Create the PSE Parameter Manager instance
        /// </summary>
        /// <param name="dllPath">Path to the interpreter DLL</param>
        /// <returns>Pointer on the Parameter Manager instance</returns>
        [DllImport(wrapperPath)]
        public static extern IntPtr pam_create_instance(string dllPath);

        /// <summary>
        /// Destroy the PSE Parameter Manager instance
        /// </summary>
        /// <param name="pPam">Pointer on the Parameter Manager instance created previously</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool pam_destroy_instance(IntPtr pPam);

        /// <summary>
        /// Load the device description from the PAM file
        /// </summary>
        /// <param name="pPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="file_buffer_">Buffer of the valid PAM</param>
        /// <param name="buffer_size_">Size of the buffer</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool load_device_description(IntPtr pPam, string file_buffer_, int buffer_size_);

        /// <summary>
        /// Get the IUmasMailbox interface instance 
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <returns>IUmasMailbox interface instance pointer</returns>
        [DllImport(wrapperPath)]
        public static extern IntPtr get_umas_mailbox(IntPtr pIPam);

        /// <summary>
        /// Release the IUmasMailbox interface instance 
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="pUmasMb">IUmasMailbox interface instance pointer</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool release_umas_mailbox(IntPtr pIPam, IntPtr pUmasMb);

        /// <summary>
        /// Get the IDictionary interface instance 
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <returns>IDictionary interface instance pointer</returns>
        [DllImport(wrapperPath)]
        public static extern IntPtr get_dictionary(IntPtr pIPam);

        /// <summary>
        /// Release the IDictionary interface instance 
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="pDico">IDictionary interface instance pointer</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool release_dictionary(IntPtr pIPam, IntPtr pDico);

        /// <summary>
        /// Set all the parameters to factory default value
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool back_to_factory_settings(IntPtr pIPam);

        /// <summary>
        /// Disable dependency and consistency check
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool disable_consistency(IntPtr pIPam);

        /// <summary>
        /// Enable dependency and consistency check
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool enable_consistency(IntPtr pIPam);

        /// <summary>
        /// Write a parameter value regardless its type
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="value_of_parameter">Value to write</param>
        /// <param name="logical_address">Address of the parameter to write</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool write_value(IntPtr pIPam, ushort value_of_parameter, ushort logical_address);

        /// <summary>
        /// Read a parameter value regardless its type
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="out_value_of_parameter">Value read</param>
        /// <param name="logical_address">Address of the parameter to read</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool read_value(IntPtr pIPam, ref ushort out_value_of_parameter, ushort logical_address);

        /// <summary>
        /// Get the functional block associated to a parameter
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="internal_index">The position of the parameter inside the functional block</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <returns>Functional block interface instance pointer</returns>
        [DllImport(wrapperPath)]
        public static extern IntPtr get_PM_applicative_function(IntPtr pIPam, ref int internal_index, ushort logical_address);

        /// <summary>
        /// Release the functional block interface instance
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="pAppFct">Functional block pointer</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool release_PM_applicative_function(IntPtr pIPam, IntPtr pAppFct);

        /// <summary>
        /// Get the mnemonic of a parameter
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <param name="sMnemo">Mnemonic</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        private static extern bool get_mnemonic(IntPtr pIPam, ushort logical_address, ref IntPtr sMnemo);

        /// <summary>
        /// Get the logical address of a parameter
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="out_logical_address">Address of the parameter</param>
        /// <param name="in_mnemonic">Mnemonic</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_address(IntPtr pIPam, ref ushort out_logical_address, string in_mnemonic);

        /// <summary>
        /// Get the types of a parameter
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="out_parameter_type">Type of the parameter</param>
        /// <param name="out_safety_type">Safety level of the parameter</param>
        /// <param name="out_storage_type">Storage level of the parameter</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_types(IntPtr pIPam, ref int out_parameter_type, ref int out_safety_type, ref int out_storage_type, ushort logical_address);

        /// <summary>
        /// Get the range of a numerical parameter
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="minimum">Min range of the parameter</param>
        /// <param name="maximum">Max range of the parameter</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_range(IntPtr pIPam, ref ushort minimum, ref ushort maximum, ushort logical_address);

        /// <summary>
        /// Get the possible list values of a list parameter
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="number_of_values">Numbers of the possible values</param>
        /// <param name="values_buffer">Buffer of the possible values</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_possible_list_values(IntPtr pIPam, ref int number_of_values, ref IntPtr values_buffer, ushort logical_address);

        /// <summary>
        /// Release the possible list values returned by the wrapper
        /// </summary>
        /// <param name="values_buffer">Buffer pointer</param>
        [DllImport(wrapperPath)]
        public static extern void release_possible_list_values(ref IntPtr values_buffer);

        /// <summary>
        /// Get the possible list values of a list parameter which might be affected by the customization
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="number_of_values">Numbers of the producer affected values</param>
        /// <param name="values_buffer">Buffer of the producer affected values</param>
        /// <param name="logical_address">Address of the list parameter</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_producer_affected_values(IntPtr pIPam, ref int number_of_values, ref IntPtr values_buffer, ushort logical_address);

        /// <summary>
        /// Release the producer affected values returned by the wrapper
        /// </summary>
        /// <param name="values_buffer">Buffer pointer</param>
        [DllImport(wrapperPath)]
        public static extern void release_producer_affected_values(ref IntPtr values_buffer);

        /// <summary>
        /// Get the producer default values of a parameter
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="number_of_values">Numbers of the producer default values</param>
        /// <param name="values_buffer">Buffer of the producer default values</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_producer_default_values(IntPtr pIPam, ref int number_of_values, ref ushort values_buffer, ushort logical_address);

        /// <summary>
        /// Get the default value of a numerical parameter
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="has_default_value">Value 1 if the parameter has a default value</param>
        /// <param name="default_value">Default value of the parameter</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_default_value(IntPtr pIPam, ref bool has_default_value, ref ushort default_value, ushort logical_address);

        /// <summary>
        /// Get visibility of a parameter
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="out_is_visible">Indicates whether the parameter is visible or not</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool is_visible(IntPtr pIPam, ref bool out_is_visible, ushort logical_address);
        
        /// <summary>
        /// Get protection of a parameter
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="out_is_protected">Indicates whether the parameter is protected or not</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool is_protected(IntPtr pIPam, ref bool out_is_protected, ushort logical_address);
        
        /// <summary>
        /// Set protection of a parameter
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="protect">Should the parameter have its protection set or not</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool set_protection(IntPtr pIPam, bool protect, ushort logical_address);

        /// <summary>
        /// Get the parameter status
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="out_is_known">Indicates whether the parameter is known by the SD</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool is_known_by_a_device(IntPtr pIPam, ref bool out_is_known, ushort logical_address);

        /// <summary>
        /// Get the unit index and unit multiplier of a parameter
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="out_unit_index">Unit index inside the unit table</param>
        /// <param name="out_unit_multiplier">Unit multiplier</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_unit_drivecom(IntPtr pIPam, ref ushort out_unit_index, ref short out_unit_multiplier, ushort logical_address);

        /// <summary>
        /// Get the unit mnemonic of a parameter
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <param name="sUnitMnemo">Unit mnemonic</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        private static extern bool get_unit_mnemonic(IntPtr pIPam, ushort logical_address, ref IntPtr sUnitMnemo);

        /// <summary>
        /// Get number of decimals of a numerical parameter
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="out_number_of_decimals">Number of decimals to be displayed</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_number_of_decimals(IntPtr pIPam, ref int out_number_of_decimals, ushort logical_address);

        /// <summary>
        /// Get the sign of a parameter
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="out_is_signed">Indicates whether the parameter is signed or not</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool is_signed(IntPtr pIPam, ref bool out_is_signed, ushort logical_address);

        //LIST TYPE management
        /// <summary>
        /// Get number of mnemonics of a list parameter
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="out_number_of_mnemonics">Number of mnemonics</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_number_of_list_mnemonics(IntPtr pIPam, ref int out_number_of_mnemonics, ushort logical_address);

        /// <summary>
        /// Get the mnemonic of a list parameter
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="index">Index of the mnemonic</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <param name="sMnemo">Mnemonic</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        private static extern bool get_one_list_mnemonic(IntPtr pIPam, int index, ushort logical_address, ref IntPtr sMnemo);

        //MIXED TYPE management
        /// <summary>
        /// Get number of mnemonics of a mixed parameter
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="out_number_of_mnemonics">Number of mnemonics</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_number_of_mixed_mnemonics(IntPtr pIPam, ref int out_number_of_mnemonics, ushort logical_address);

        /// <summary>
        /// Get the mnemonic of a mixed parameter
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="out_specific_value">Associated value</param>
        /// <param name="index">Index of the mnemonic</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <param name="sMnemo">Mnemonic</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        private static extern bool get_one_mixed_specific_value(IntPtr pIPam, ref ushort out_specific_value, int index, ushort logical_address, ref IntPtr sMnemo);

        //EEPROM/Nvram GP parameter zone
        /// <summary>
        /// Get the EEPROM/Nvram GP parameter zone
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="eeprom_gp_zone_value">GP value</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_eeprom_gp_zone_mask_value(IntPtr pIPam, ref ushort eeprom_gp_zone_value, ushort logical_address);

        //USER error API
        /// <summary>
        /// Flush errors log and consistency check information
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool flush_errors(IntPtr pIPam);

        //UMAS Mailbox
        //WRITE
        /// <summary>
        /// Set the values of the file identifier fields
        /// </summary>
        /// <param name="pIUmasMb">UMAS Mailbox interface instance pointer</param>
        /// <param name="type_">Main category</param>
        /// <param name="sub_type_">Sub category</param>
        /// <param name="version_">File version</param>
        /// <param name="sub_version_">File sub version</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool set_file_identifiers(IntPtr pIUmasMb, byte type_, byte sub_type_, byte version_, byte sub_version_);

        /// <summary>
        /// Set the values of the file size field
        /// </summary>
        /// <param name="pIUmasMb">UMAS Mailbox interface instance pointer</param>
        /// <param name="file_size_">Size of the file</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool set_file_size(IntPtr pIUmasMb, ushort file_size_);

        /// <summary>
        /// Get the values of the file size field
        /// </summary>
        /// <param name="pIUmasMb">UMAS Mailbox interface instance pointer</param>
        /// <returns>Size of the file</returns>
        [DllImport(wrapperPath)]
        public static extern ushort get_file_size(IntPtr pIUmasMb);

        //buffer
        /// <summary>
        /// Get the file buffer
        /// </summary>
        /// <param name="pIUmasMb">UMAS Mailbox interface instance pointer</param>
        /// <returns>Buffer sotring the values of the file</returns>
        [DllImport(wrapperPath)]
        public static extern IntPtr get_file_buffer(IntPtr pIUmasMb);

        /// <summary>
        /// Send a request to create a PAM file on the product
        /// </summary>
        /// <param name="pIUmasMb">UMAS Mailbox interface instance pointer</param>
        /// <param name="recreated_">Indicates if the PAM file has been regenerated or not</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool upload_file(IntPtr pIUmasMb, ref bool recreated_);

        /// <summary>
        /// Send a request to demand the file to another device. Analyse the returned file or wait for it
        /// </summary>
        /// <param name="pIUmasMb">UMAS Mailbox interface instance pointer</param>
        /// <param name="analysed_">Indicates if the file has been analysed or not</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool download_file(IntPtr pIUmasMb, ref bool analysed_);

        //DICTIONARY
        /// <summary>
        /// Get the version of the product, from the PAM file
        /// </summary>
        /// <param name="pIDico">IDictionary interface instance pointer</param>
        /// <returns>Version number</returns>
        [DllImport(wrapperPath)]
        public static extern byte get_version(IntPtr pIDico);

        /// <summary>
        /// Get the parameter database evolution index, from the PAM file
        /// </summary>
        /// <param name="pIDico">IDictionary interface instance pointer</param>
        /// <returns>Parameter database evolution index</returns>
        [DllImport(wrapperPath)]
        public static extern byte get_evolution_index(IntPtr pIDico);

        /// <summary>
        /// Get the PAM evolution index
        /// </summary>
        /// <param name="pIDico">IDictionary interface instance pointer</param>
        /// <returns>PAM evolution index</returns>
        [DllImport(wrapperPath)]
        public static extern byte get_PAM_evolution_index(IntPtr pIDico);

        /// <summary>
        /// Get the number of blocks associated to the current architecture
        /// </summary>
        /// <param name="pIDico">IDictionary interface instance pointer</param>
        /// <returns>Number of blocks instance</returns>
        [DllImport(wrapperPath)]
        public static extern byte get_number_of_blocks(IntPtr pIDico);

        /// <summary>
        /// Get one parameter database block
        /// </summary>
        /// <param name="pIDico">IDictionary interface instance pointer</param>
        /// <param name="index">Block index</param>
        /// <returns>Block pointer</returns>
        [DllImport(wrapperPath)]
        public static extern IntPtr get_a_block(IntPtr pIDico, byte index);

        /// <summary>
        /// Release one parameter database block
        /// </summary>
        /// <param name="pIDico">IDictionary interface instance pointer</param>
        /// <param name="pIDicoBlockToRelease">Block pointer to release</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool release_block(IntPtr pIDico, IntPtr pIDicoBlockToRelease);

        /// <summary>
        /// Get number of functional block in the parameter database
        /// </summary>
        /// <param name="pIDico">IDictionary interface instance pointer</param>
        /// <returns>Number of functional block</returns>
        [DllImport(wrapperPath)]
        public static extern int get_number_of_applicative_functions(IntPtr pIDico);

        /// <summary>
        /// Get a functional block from database
        /// </summary>
        /// <param name="pIDico">IDictionary interface instance pointer</param>
        /// <param name="index">Functional block index</param>
        /// <returns>Functional block pointer</returns>
        [DllImport(wrapperPath)]
        public static extern IntPtr get_DIC_applicative_function(IntPtr pIDico, int index);

        /// <summary>
        /// Release a functional block
        /// </summary>
        /// <param name="pIDico">IDictionary interface instance pointer</param>
        /// <param name="pIAppFctToRelease">Functional block pointer to release</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool release_DIC_applicative_function(IntPtr pIDico, IntPtr pIAppFctToRelease);

        /// <summary>
        /// Get number of family in the parameter database
        /// </summary>
        /// <param name="pIDico">IDictionary interface instance pointer</param>
        /// <returns>Number of family</returns>
        [DllImport(wrapperPath)]
        public static extern int get_number_of_families(IntPtr pIDico);

        /// <summary>
        /// Get a family from database
        /// </summary>
        /// <param name="pIDico">IDictionary interface instance pointer</param>
        /// <param name="index">Family index</param>
        /// <returns>Family pointer</returns>
        [DllImport(wrapperPath)]
        public static extern IntPtr get_family(IntPtr pIDico, int index);

        /// <summary>
        /// Release a family
        /// </summary>
        /// <param name="pIDico">IDictionary interface instance pointer</param>
        /// <param name="pIFamilyToRelease">Family pointer to release</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool release_family(IntPtr pIDico, IntPtr pIFamilyToRelease);

        /// <summary>
        /// Get the identifier of a family from database
        /// </summary>
        /// <param name="pIFamily">Family pointer</param>
        /// <returns>Family identifier</returns>
        [DllImport(wrapperPath)]
        public static extern ushort get_FAM_identifier(IntPtr pIFamily);

        /// <summary>
        /// Get the number of parameter of a family from database
        /// </summary>
        /// <param name="pIFamily">Family pointer</param>
        /// <returns>Number of parameter of the family</returns>
        [DllImport(wrapperPath)]
        public static extern int get_FAM_number_of_parameters(IntPtr pIFamily);

        /// <summary>
        /// Get a parameter address of a family from database
        /// </summary>
        /// <param name="pIFamily">Family pointer</param>
        /// <param name="out_parameter_address">Address of the parameter</param>
        /// <param name="index">Parameter index in the family</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_FAM_parameter_address_by_index(IntPtr pIFamily, ref ushort out_parameter_address, int index);

        /// <summary>
        /// Check if a family knows a given parameter
        /// </summary>
        /// <param name="pIFamily">Family pointer</param>
        /// <param name="parameter_address">Address of the parameter</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool know_FAM_a_parameter(IntPtr pIFamily, ushort parameter_address);

        /// <summary>
        /// Get the name of a functionnal block from database
        /// </summary>
        /// <param name="pIAppFct">Functionnal block pointer</param>
        /// <param name="sName">Name of the functional block</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        private static extern bool get_name(IntPtr pIAppFct, ref IntPtr sName);

        /// <summary>
        /// Get the identifier of a functional block from database
        /// </summary>
        /// <param name="pIAppFct">Functionnal block pointer</param>
        /// <returns>Functionnal block identifier</returns>
        [DllImport(wrapperPath)]
        public static extern ushort get_APF_identifier(IntPtr pIAppFct);

        /// <summary>
        /// Get the number of parameter of a functional block from database
        /// </summary>
        /// <param name="pIAppFct">Functionnal block pointer</param>
        /// <returns>Number of parameter of the functional block</returns>
        [DllImport(wrapperPath)]
        public static extern int get_APF_number_of_parameters(IntPtr pIAppFct);

        /// <summary>
        /// Get a parameter address of a functional block from database
        /// </summary>
        /// <param name="pIAppFct">Functionnal block pointer</param>
        /// <param name="out_parameter_address">Address of the parameter</param>
        /// <param name="index">Parameter index</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool get_APF_parameter_address_by_index(IntPtr pIAppFct, ref ushort out_parameter_address, int index);

        /// <summary>
        /// Check if a functional block knows a given parameter
        /// </summary>
        /// <param name="pIAppFct">Functionnal block pointer</param>
        /// <param name="parameter_address">Address of the parameter</param>
        /// <returns>Error status</returns>
        [DllImport(wrapperPath)]
        public static extern bool know_APF_a_parameter(IntPtr pIAppFct, ushort parameter_address);

        /// <summary>
        /// Get the evolution index of a parameter database block
        /// </summary>
        /// <param name="pIDicoBlock">Block pointer</param>
        /// <returns>Evolution index</returns>
        [DllImport(wrapperPath)]
        public static extern byte get_DB_evolution_index(IntPtr pIDicoBlock);

        /// <summary>
        /// Get the number of parameters described in a parameter database block
        /// </summary>
        /// <param name="pIDicoBlock">Block pointer</param>
        /// <returns>Number of parameters</returns>
        [DllImport(wrapperPath)]
        public static extern byte get_DB_number_of_parameters(IntPtr pIDicoBlock);

        /// <summary>
        /// Get the first parameter logical address of a parameter database block 
        /// </summary>
        /// <param name="pIDicoBlock">Block pointer</param>
        /// <returns>First parameter logical address</returns>
        [DllImport(wrapperPath)]
        public static extern ushort get_first_parameter_logical_address(IntPtr pIDicoBlock);

        /// <summary>
        /// Get the parameter mnemonic
        /// </summary>
        /// <param name="logical_address">Address of the parameter</param>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <returns>Mnemonic</returns>
        public static string get_mnemonic(IntPtr pIPam, ushort logical_address)
        {
            // Empty string, not null, is returned when the native side gives no pointer, so
            // callers cannot tell "no mnemonic" from "empty mnemonic".
            string sRes = "";
            IntPtr ptr = IntPtr.Zero;
            // The native bool status is ignored; only a non-null pointer counts as success.
            get_mnemonic(pIPam, logical_address, ref ptr);
            if (ptr != IntPtr.Zero)
            {
                // Copies the native ANSI string into a managed string; the native buffer is not
                // freed here, so it stays owned by the wrapper.
                sRes = Marshal.PtrToStringAnsi(ptr);
            }
            return sRes;
        }

        /// <summary>
        /// Get the parameter unit mnemonic
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <returns>Unit mnemonic</returns>
        public static string get_unit_mnemonic(IntPtr pIPam, ushort logical_address)
        {
            // Same pattern as get_mnemonic: empty string on a null pointer, status result ignored.
            string sRes = "";
            IntPtr ptr = IntPtr.Zero;
            // The call resolves to the private extern overload because of the extra ref IntPtr
            // argument.
            get_unit_mnemonic(pIPam, logical_address, ref ptr);
            if (ptr != IntPtr.Zero)
            {
                // Copies the text only; the pointer is not released afterwards.
                sRes = Marshal.PtrToStringAnsi(ptr);
            }
            return sRes;
        }

        /// <summary>
        /// Get the parameter mnemonic
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="index">Index of the list parameter</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <returns>Mnemonic</returns>
        public static string get_one_list_mnemonic(IntPtr pIPam, int index, ushort logical_address)
        {
            // Index is passed through unchecked; it is expected to lie below
            // get_number_of_list_mnemonics, otherwise the empty string may come back.
            string sRes = "";
            IntPtr ptr = IntPtr.Zero;
            // Status ignored here as well; only a null pointer turns into an empty string.
            get_one_list_mnemonic(pIPam, index, logical_address, ref ptr);
            if (ptr != IntPtr.Zero)
            {
                sRes = Marshal.PtrToStringAnsi(ptr);
            }
            return sRes;
        }

        /// <summary>
        /// Get the mixed parameter mnemonic
        /// </summary>
        /// <param name="pIPam">Pointer on the Parameter Manager instance created previously</param>
        /// <param name="out_specific_value">Associated value</param>
        /// <param name="index">Index of the mixed parameter</param>
        /// <param name="logical_address">Address of the parameter</param>
        /// <returns>Mnemonic</returns>
        public static string get_one_mixed_specific_value(IntPtr pIPam, ref ushort out_specific_value, int index, ushort logical_address)
        {
            // The associated value is written into the caller's ref variable even when the
            // mnemonic pointer comes back null.
            string sRes = "";
            IntPtr ptr = IntPtr.Zero;
            // out_specific_value is passed straight through to the native call, so its content
            // after a failed call is whatever the native side left there.
            get_one_mixed_specific_value(pIPam, ref out_specific_value, index, logical_address, ref ptr);
            if (ptr != IntPtr.Zero)
            {
                sRes = Marshal.PtrToStringAnsi(ptr);
            }
            return sRes;
        }

        /// <summary>
        /// Get the name of a functional block
        /// </summary>
        /// <param name="pIAppFct">Functionnal block pointer</param>
        /// <returns>name of the functional block</returns>
        public static string get_name(IntPtr pIAppFct)
        {
            // Returns the functional block name, or the empty string when the pointer is null.
            string sRes = "";
            IntPtr ptr = IntPtr.Zero;
            // pIAppFct must be a live functional block handle not yet released.
            get_name(pIAppFct, ref ptr);
            if (ptr != IntPtr.Zero)
            {
                sRes = Marshal.PtrToStringAnsi(ptr);
            }
            return sRes;
        }
    }
}
