using System;

namespace Ps2Interpreter
{
    /// <summary>
    /// Specific parameter for Reslocal
    /// </summary>
    class RSXParameter : Parameter
    {
        /// <summary>
        /// Family identifier, typed in the PAM file
        /// </summary>
        private int m_iFamily = -1;

        /// <summary>
        /// Starts at -1 so a parameter never placed in a family can be told apart from family 0.
        /// </summary>
        public int Family
        {
            get
            {
                return m_iFamily;
            }
            set
            {
                m_iFamily = value;
            }
        }

        /// <summary>
        /// Index of this parameter in its Family
        /// </summary>
        private int m_iFamilyIndex = -1;

        /// <summary>
        /// -1 until set, like Family, so an unset index is never mistaken for position 0.
        /// </summary>
        public int FamilyIndex
        {
            get
            {
                return m_iFamilyIndex;
            }
            set
            {
                m_iFamilyIndex = value;
            }
        }

        /// <summary>
        /// Block identifier, typed in the PAM file
        /// </summary>
        private int m_iBlock;

        /// <summary>
        /// Unlike Family, Block and its index start at 0, so an unassigned block cannot be told
        /// apart from block 0.
        /// </summary>
        public int Block
        {
            get
            {
                return m_iBlock;
            }
            set
            {
                m_iBlock = value;
            }
        }

        /// <summary>
        /// Index of this parameter in its Block
        /// </summary>
        private int m_iBlockIndex;

        public int BlockIndex
        {
            get
            {
                return m_iBlockIndex;
            }
            set
            {
                m_iBlockIndex = value;
            }
        }
        
        /// <summary>
        /// AppFct identifier, typed in the PAM file
        /// </summary>
        private int m_iAppFct;

        /// <summary>
        /// Starts at 0 like Block; zero does not mean "not set".
        /// </summary>
        public int AppFct
        {
            get
            {
                return m_iAppFct;
            }
            set
            {
                m_iAppFct = value;
            }
        }
        
        /// <summary>
        /// Index of this parameter in its AppFct
        /// </summary>
        private int m_iAppFctIndex;

        public int AppFctIndex
        {
            get
            {
                return m_iAppFctIndex;
            }
            set
            {
                m_iAppFctIndex = value;
            }
        }

        /// <summary>
        /// Adds nothing to the base constructor; all RSX fields keep their declared initial values.
        /// </summary>
        public RSXParameter()
            : base()
        {
        }
    }

}
