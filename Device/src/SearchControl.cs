/*
 * A Windows Forms user control for choosing how devices are searched, on three tabs:
 * point-to-point (M-Bus or ASCII), primary address (single or range), and secondary address
 * (explicit or wildcard). A SearchConditionSettings object assigned through Settings is the shared
 * state. Its setter stores the object and calls updateLanguage, which sets the captions and copies
 * the stored values into the controls. The event handlers then write each user change back into
 * that same object. Callers read the search limits from the address properties and BackwardSearch,
 * which work them out from the current control state rather than from the settings object.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using AMBUSWinIILanguage;

namespace Device
{
    public class SearchControl : UserControl
    {
        #region Fields
            private System.ComponentModel.IContainer components;
            /// <summary>
            /// Its pages are added P2P, Primary, Secondary, so SelectedIndex 0, 1 and 2 map to
            /// those pages; that index is what is stored as ConnectionType.
            /// </summary>
            private TabControl tbcAdressing;
            private System.Windows.Forms.TabPage tbpPrimary;
            private System.Windows.Forms.TabPage tbpSecondary;
            private System.Windows.Forms.GroupBox gbxPrimExplicit;
            private System.Windows.Forms.NumericUpDown nudPrimSingle;
            private System.Windows.Forms.NumericUpDown nudPrimFrom;
            private System.Windows.Forms.RadioButton rdbPrimSingle;
            private System.Windows.Forms.RadioButton rdbPrimRange;
            private System.Windows.Forms.Label lblPrimLower;
            private System.Windows.Forms.NumericUpDown nudPrimTo;
            private System.Windows.Forms.Label lblPrimUpper;
            /// <summary>
            /// This box and cbxSecWildcards are kept mutually exclusive by cbxSecChoizeChanged, so
            /// together they behave like a pair of radio buttons.
            /// </summary>
            private System.Windows.Forms.CheckBox cbxSecExplicit;
            private System.Windows.Forms.CheckBox cbxSecWildcards;
            private System.Windows.Forms.GroupBox gbxSecExplicit;
            private System.Windows.Forms.NumericUpDown nudSecSingle;
            private System.Windows.Forms.Label lblSecLower;
            private System.Windows.Forms.RadioButton rdbSecSingle;
            private System.Windows.Forms.RadioButton rdbSecRange;
            private System.Windows.Forms.NumericUpDown nudSecFrom;
            private System.Windows.Forms.NumericUpDown nudSecTo;
            private System.Windows.Forms.Label lblSecUpper;
            private System.Windows.Forms.GroupBox gbxSecWildcard;
            private System.Windows.Forms.Label lblNumberOfWildCards;
            /// <summary>
            /// Limited to 4..7 with a default of 6; it gives how many leading or trailing digits of
            /// the secondary start address stay wildcards.
            /// </summary>
            private System.Windows.Forms.NumericUpDown nudNumberOfWildCards;
            private System.Windows.Forms.CheckBox cbxBackward;
            private TabPage tbpP2P;
            public RadioButton radioASCII;
            public RadioButton radioMBus;
            /// <summary>
            /// Shared with whoever assigned Settings: the handlers write into this object directly,
            /// so it must be set before the user changes any control.
            /// </summary>
            private SearchConditionSettings _scsSettings;
        #endregion

        #region Constructor
            /// <summary>
            /// Default Constructor
            /// </summary>
            public SearchControl()
            {
                //set design properties
                InitializeComponent();
            }			
        #endregion

        #region Language
        /// <summary>
        /// Called by the Settings setter after the object is stored. Captions are always set;
        /// control values are copied only when settings exist. Setting the controls fires their
        /// handlers, which write the same values back into _scsSettings.
        /// </summary>
        public void updateLanguage()
        {
            ResourceFormatter rm = ResourceFormatter.CreateInstance();

            // tab headders
            this.tbpP2P.Text = rm.getString("p2p");
            this.tbpPrimary.Text = rm.getString("primaddress");
            this.tbpSecondary.Text = rm.getString("secaddress");

            //primary
            this.gbxPrimExplicit.Text = rm.getString("explicitsearch");
            this.rdbPrimSingle.Text = rm.getString("singleaddress");
            this.rdbPrimRange.Text = rm.getString("alladdress");
            this.lblPrimLower.Text = rm.getString("from");
            this.lblPrimUpper.Text = rm.getString("to");

            //secondary
            this.gbxSecExplicit.Text = rm.getString("explicitsearch");
            this.gbxSecWildcard.Text = rm.getString("wildcardsearch");
            this.rdbSecSingle.Text = rm.getString("singleaddress");
            this.rdbSecRange.Text = rm.getString("alladdress");
            this.lblSecLower.Text = rm.getString("from");
            this.lblSecUpper.Text = rm.getString("to");
            this.lblNumberOfWildCards.Text = rm.getString("numberofwildcards");
            this.cbxBackward.Text = rm.getString("backwarddirection");

            if (this._scsSettings != null)
            {
                // Assigning the index also fires tbcAdressing_SelectedIndexChanged, which stores
                // the same value again.
                this.tbcAdressing.SelectedIndex = this._scsSettings.ConnectionType;

                //primary
                this.rdbPrimSingle.Checked = _scsSettings.PrimarySearchSingleDevice;
                // Unchecking a radio button does not check its partner, so the range button has to
                // be checked explicitly.
                if (!_scsSettings.PrimarySearchSingleDevice) this.rdbPrimRange.Checked = true;
                setNumericUpAndDown(this.nudPrimSingle, _scsSettings.PrimarySearchSingleDeviceValue);
                setNumericUpAndDown(this.nudPrimFrom, _scsSettings.PrimarySearchRangeLowerLimit);
                setNumericUpAndDown(this.nudPrimTo, _scsSettings.PrimarySearchRangeUpperLimit);

                //secondary
                this.cbxSecWildcards.Checked = _scsSettings.SecondarySearchWildcard;
                // Checking one box makes cbxSecChoizeChanged clear the other, so only one mode
                // survives this pair of assignments.
                if (!_scsSettings.SecondarySearchWildcard)this.cbxSecExplicit.Checked = true;
                this.rdbSecSingle.Checked = _scsSettings.SecondarySearchExplicitSingleAddress;
                if (!_scsSettings.SecondarySearchExplicitSingleAddress) this.rdbSecRange.Checked = true;
                setNumericUpAndDown(this.nudSecSingle, _scsSettings.SecondarySearchExplicitSingleAddressValue);
                setNumericUpAndDown(this.nudSecFrom, _scsSettings.SecondraySearchExplicitRangeLowerLimit);
                setNumericUpAndDown(this.nudSecTo, _scsSettings.SecondraySearchExplicitRangeUpperLimit);
                setNumericUpAndDown(this.nudNumberOfWildCards, _scsSettings.SecondarySearchWildcardNumber);
                this.cbxBackward.Checked = _scsSettings.SecondarySearchWildcardBackward; 
            }
        }

        /// <summary>
        /// Sets the given int on the NumericUpAndDown
        /// </summary>
        /// <param name="nudInstance">the default value</param>
        /// <param name="intValue">the new value</param>
        private void setNumericUpAndDown(NumericUpDown nudInstance,int intValue)
        {
            // NumericUpDown.Value throws ArgumentOutOfRangeException outside Minimum..Maximum. The
            // catch turns any such value into Minimum; for example, a stored wildcard count of 0
            // on the 4..7 box becomes 4.
            try
            {
                nudInstance.Value = intValue;
            }
            catch (Exception)
            {
                nudInstance.Value = nudInstance.Minimum;
            }
        }
        #endregion

        #region Properties

        #region Primary
        /// <summary>
        /// Lowest primary address to search; PrimarySearchAddressEnd gives the highest. Both read
        /// the primary controls whenever the P2P tab is not the one selected.
        /// </summary>
        public int PrimarySearchAddressStart
        {
            get
            {
                // Start and end both return 254 here, so the caller sees a one-address range.
                if (this.tbcAdressing.SelectedTab == this.tbpP2P)return 254; //in M-Bus point to point mode or in ascii mode

                // explicit search mode
                if (this.rdbPrimSingle.Checked)
                {
                    // search with decimal of the single search address
                    return Convert.ToInt32(this.nudPrimSingle.Value);
                    
                }
                // search range mode
                return Convert.ToInt32(this.nudPrimFrom.Value);
            }
        }

        /// <summary>
        /// In single mode this equals PrimarySearchAddressStart, for example 17..17. The designer
        /// limits all three primary boxes to 0..250.
        /// </summary>
        public int PrimarySearchAddressEnd
        {
            get
            {
                if (this.tbcAdressing.SelectedTab == this.tbpP2P)return 254; //in M-Bus point to point mode or in ascii mode

                // explicit search
                if (this.rdbPrimSingle.Checked)
                {
                    // wenn der Suchbereich 1devices :
                     return Convert.ToInt32(this.nudPrimSingle.Value); // der start und der Endadresse werden gleich sein.
                }

                // search range
                return Convert.ToInt32(this.nudPrimTo.Value);
            }
        }
        #endregion

        #region secondary
        /// <summary>
        /// Liefert die Startadresse des zu suchenden secondary-Adressraums
        /// </summary>
        public byte[] SecondarySearchAddressStart
        {
            // Rebuilt from the controls on every read, so each call returns a new eight-digit
            // array.
            get{return this.getSecondarySearchStartAddress();}
        }

        /// <summary>
        /// Unlike the start, which is a digit array, the end is a plain integer. In wildcard mode
        /// it is 99999999, the largest eight-digit value and the same as the secondary boxes'
        /// Maximum.
        /// </summary>
        public int SecondarySearchAddressEnd
        {
            get
            {
                // wildcard search 
                if (this.cbxSecWildcards.Checked) return 99999999;

                // explicit search mode
                if (this.rdbSecSingle.Checked) return Convert.ToInt32(this.nudSecSingle.Value);

                //seach range
                return Convert.ToInt32(this.nudSecTo.Value);
            }
        }

        /// <summary>
        /// True only in wildcard mode with the backward box checked. If neither mode box were
        /// checked, it would still follow cbxBackward.
        /// </summary>
        public bool BackwardSearch
        {
            get
            {
                // explicit search
                if(this.cbxSecExplicit.Checked) return false;
                
                //search direction for a wildcard search
                return this.cbxBackward.Checked;
            }
        }
        #endregion

        public SearchConditionSettings Settings
        {
            set
            {
                // The value is stored before updateLanguage runs, because that method reads
                // _scsSettings to fill the controls.
                this._scsSettings = value;
                this.updateLanguage();

                // A null value still refreshes the captions above, but leaves the point-to-point
                // radios as they are.
                if (value == null) return ;
                if (value.PointToPoint_MBus) {
                    this.radioMBus.Checked = true;
                } else {
                    // Both radios share tbpP2P, so checking ASCII unchecks M-Bus, whose handler
                    // then writes PointToPoint_MBus = false.
                    this.radioASCII.Checked = true;               
                }
                
            }
            // Returns the same object the handlers mutate, not a snapshot.
            get{return _scsSettings;}
        }
        #endregion

        #region helpmethodes
        /// <summary>
        /// Builds eight decimal digits, most significant first, with 15 marking a wildcard digit.
        /// If neither mode box is checked, all eight stay 15.
        /// </summary>
        private byte[] getSecondarySearchStartAddress()
        {
            // alle Stellen auf Wildcard (0xF) setzen
            byte[] btySecondaryAddress = { 15, 15, 15, 15, 15, 15, 15, 15 };

            // wenn wildcard search, dann den search code überleisen
            if (this.cbxSecWildcards.Checked)
            {
                // wenn set zum Rückwertssuchen
                if (this.cbxBackward.Checked)
                {
                    // keep the wildcards in the beginning of the address
                    for (int i = btySecondaryAddress.Length-1; i >= this.nudNumberOfWildCards.Value; i--)
                    {
                        // Zeroes indices N..7 and keeps the first N as wildcards; for example, N =
                        // 6 gives {15,15,15,15,15,15,0,0}.
                        btySecondaryAddress[i] = 0x0;
                    }
                }
                else
                {
                    // Zeroes indices 0..7-N and keeps the last N as wildcards; for example, N = 6
                    // gives {0,0,15,15,15,15,15,15}.
                    for (int i = 0; i < btySecondaryAddress.Length - this.nudNumberOfWildCards.Value; i++)
                    {
                        btySecondaryAddress[i] = 0x0;
                    }
                }
            }


            // Explicit mode overwrites all eight entries, so the wildcard fill above does not
            // survive here.
            if (this.cbxSecExplicit.Checked)
            {
                if (rdbSecSingle.Checked)
                {
                    this.convertIntToByteArray(Convert.ToInt32(this.nudSecSingle.Value), btySecondaryAddress);
                }


                if (rdbSecRange.Checked)
                {
                    // A range search starts from the lower limit; the upper limit is only exposed
                    // through SecondarySearchAddressEnd.
                    this.convertIntToByteArray(Convert.ToInt32(this.nudSecFrom.Value), btySecondaryAddress);
                
                }

            }

            return btySecondaryAddress;

        }

        /// <summary>
        /// Writes intValue into eight decimal digits in place, with index 0 the most significant.
        /// For example, 4901000 becomes {0,4,9,0,1,0,0,0}. Digits above the eighth are dropped by
        /// the % 10 on index 0.
        /// </summary>
        private void convertIntToByteArray(int intValue, byte[] btySecondaryAddress)
        {
            btySecondaryAddress[7] = Convert.ToByte((intValue % 10));
            btySecondaryAddress[6] = Convert.ToByte((intValue / 10) % 10);
            btySecondaryAddress[5] = Convert.ToByte((intValue / 100) % 10);
            btySecondaryAddress[4] = Convert.ToByte((intValue / 1000) % 10);
            btySecondaryAddress[3] = Convert.ToByte((intValue / 10000) % 10);
            btySecondaryAddress[2] = Convert.ToByte((intValue / 100000) % 10);
            btySecondaryAddress[1] = Convert.ToByte((intValue / 1000000) % 10);
            btySecondaryAddress[0] = Convert.ToByte((intValue / 10000000) % 10);
        }

        #endregion

        #region Events

        private void tbcAdressing_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Stores the tab position (0 P2P, 1 Primary, 2 Secondary) that updateLanguage later
            // restores.
            _scsSettings.ConnectionType = tbcAdressing.SelectedIndex;
        }
        
        #region Primary

        /// <summary>
        /// Shared ValueChanged handler for the three primary boxes. It finds which one fired by
        /// reference and stores only that box's value.
        /// </summary>
        private void PrimValueChanged(object sender, System.EventArgs e)
        {
            NumericUpDown nsender = (NumericUpDown)sender;

            if (nsender.Equals(this.nudPrimSingle))
            {
                this._scsSettings.PrimarySearchSingleDeviceValue = Convert.ToInt32(nudPrimSingle.Value);
            }

            if (nsender.Equals(this.nudPrimFrom))
            {
                this._scsSettings.PrimarySearchRangeLowerLimit = Convert.ToInt32(this.nudPrimFrom.Value);
            }

            if (nsender.Equals(this.nudPrimTo))
            {
                this._scsSettings.PrimarySearchRangeUpperLimit = Convert.ToInt32(this.nudPrimTo.Value);
            }

        }

        /// <summary>
        /// Runs for both the button being checked and the one being unchecked. It acts on which
        /// button sent the event, not on its Checked value, and enables only the inputs that belong
        /// to that mode.
        /// </summary>
        private void rdbPrimChoizeChanged(object sender, System.EventArgs e)
        {
            RadioButton rsender = (RadioButton)sender;

            if (rsender.Equals(this.rdbPrimSingle))
            {
                this._scsSettings.PrimarySearchSingleDevice = true;
                
                this.nudPrimFrom.Enabled = false;
                this.nudPrimTo.Enabled = false;
                
                this.nudPrimSingle.Enabled = true;
            }

            if (rsender.Equals(this.rdbPrimRange))
            {
                this._scsSettings.PrimarySearchSingleDevice = false;
                
                this.nudPrimFrom.Enabled = true;
                this.nudPrimTo.Enabled = true;
                
                this.nudPrimSingle.Enabled = false;
            }

        }
        #endregion

        #region Secondary

        /// <summary>
        /// Makes the two boxes act as a pair. Checking one clears the other, and its own branch
        /// stores the mode and enables the matching group. Clearing the other box re-enters this
        /// handler, which then does nothing.
        /// </summary>
        private void cbxSecChoizeChanged(object sender, System.EventArgs e)
        {
            CheckBox csender = (CheckBox)sender;

            if (csender.Equals(this.cbxSecWildcards))
            {
                if (cbxSecWildcards.Checked)
                {
                    this._scsSettings.SecondarySearchWildcard = true;
                    this.cbxSecExplicit.Checked = false;
                    this.cbxSecWildcards.Checked = true;
                    
                    this.gbxSecExplicit.Enabled = false; 
                    this.gbxSecWildcard.Enabled = true;
                }
            }

            if (csender.Equals(this.cbxSecExplicit))
            {
                if (cbxSecExplicit.Checked)
                {
                    this._scsSettings.SecondarySearchWildcard = false;
                    
                    this.cbxSecExplicit.Checked = true;
                    this.cbxSecWildcards.Checked = false;

                    this.gbxSecExplicit.Enabled = true;
                    this.gbxSecWildcard.Enabled = false;
                }
            }

            // Stops the user from leaving both boxes unchecked. Unchecking the active box checks
            // it again, so the only way to switch modes is to check the other box.
            if (!csender.Checked && !cbxSecExplicit.Checked && !cbxSecWildcards.Checked) csender.Checked = true;

        }

        /// <summary>
        /// Same scheme as rdbPrimChoizeChanged, applied to the secondary explicit single and range
        /// inputs.
        /// </summary>
        private void rdbSecExplizitChoizeChanged(object sender, System.EventArgs e)
        {
            RadioButton rsender = (RadioButton)sender;

            if (rsender.Equals(this.rdbSecSingle))
            {
                this._scsSettings.SecondarySearchExplicitSingleAddress = true;
                
                this.nudSecFrom.Enabled = false;
                this.nudSecTo.Enabled = false;
                
                this.nudSecSingle.Enabled = true;
            }

            if (rsender.Equals(this.rdbSecRange))
            {
                this._scsSettings.SecondarySearchExplicitSingleAddress = false;
                
                this.nudSecFrom.Enabled = true;
                this.nudSecTo.Enabled = true;
                
                this.nudSecSingle.Enabled = false;
            }

        }

        /// <summary>
        /// Shared handler for the three explicit boxes and the wildcard count, matched to the
        /// sender by reference.
        /// </summary>
        private void SecValueChanged(object sender, System.EventArgs e)
        {
            NumericUpDown nsender = (NumericUpDown) sender;

            if (nsender.Equals(this.nudSecSingle))
            {
                this._scsSettings.SecondarySearchExplicitSingleAddressValue = Convert.ToInt32(this.nudSecSingle.Value);
            }
                
            if (nsender.Equals(this.nudSecFrom))
            {
                this._scsSettings.SecondraySearchExplicitRangeLowerLimit = Convert.ToInt32(this.nudSecFrom.Value);
            }
            
            if (nsender.Equals(this.nudSecTo))
            {
                this._scsSettings.SecondraySearchExplicitRangeUpperLimit = Convert.ToInt32(this.nudSecTo.Value);
            }
            
            if (nsender.Equals(this.nudNumberOfWildCards))
            {
                this._scsSettings.SecondarySearchWildcardNumber = Convert.ToInt32(this.nudNumberOfWildCards.Value);
            }

        }

        private void cbxBackward_CheckedChanged(object sender, System.EventArgs e)
        {
            // Stored even while explicit mode is active; BackwardSearch ignores it in that mode.
            _scsSettings.SecondarySearchWildcardBackward = cbxBackward.Checked;
        }
        #endregion

        private void radioMBus_CheckedChanged(object sender, System.EventArgs e)
        {
            // Only radioMBus is wired, but it also fires when checking ASCII unchecks it, so false
            // here means ASCII.
            _scsSettings.PointToPoint_MBus = radioMBus.Checked;
        }

        #endregion

        #region VS generated code
        /// <summary> 
		/// Clean up an existing component.
		/// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            // Called whether or not disposing is true, so the base control always gets to release
            // its own resources.
            base.Dispose( disposing );
        }

        /// <summary>
        /// Sets properties for the component
        /// </summary>
        private void InitializeComponent()
        {
            this.tbcAdressing = new System.Windows.Forms.TabControl();
            this.tbpP2P = new System.Windows.Forms.TabPage();
            this.radioASCII = new System.Windows.Forms.RadioButton();
            this.radioMBus = new System.Windows.Forms.RadioButton();
            this.tbpPrimary = new System.Windows.Forms.TabPage();
            this.gbxPrimExplicit = new System.Windows.Forms.GroupBox();
            this.nudPrimSingle = new System.Windows.Forms.NumericUpDown();
            this.nudPrimFrom = new System.Windows.Forms.NumericUpDown();
            this.rdbPrimSingle = new System.Windows.Forms.RadioButton();
            this.rdbPrimRange = new System.Windows.Forms.RadioButton();
            this.lblPrimLower = new System.Windows.Forms.Label();
            this.nudPrimTo = new System.Windows.Forms.NumericUpDown();
            this.lblPrimUpper = new System.Windows.Forms.Label();
            this.tbpSecondary = new System.Windows.Forms.TabPage();
            this.cbxSecWildcards = new System.Windows.Forms.CheckBox();
            this.cbxSecExplicit = new System.Windows.Forms.CheckBox();
            this.gbxSecExplicit = new System.Windows.Forms.GroupBox();
            this.nudSecSingle = new System.Windows.Forms.NumericUpDown();
            this.lblSecLower = new System.Windows.Forms.Label();
            this.rdbSecSingle = new System.Windows.Forms.RadioButton();
            this.rdbSecRange = new System.Windows.Forms.RadioButton();
            this.nudSecFrom = new System.Windows.Forms.NumericUpDown();
            this.nudSecTo = new System.Windows.Forms.NumericUpDown();
            this.lblSecUpper = new System.Windows.Forms.Label();
            this.gbxSecWildcard = new System.Windows.Forms.GroupBox();
            this.lblNumberOfWildCards = new System.Windows.Forms.Label();
            this.nudNumberOfWildCards = new System.Windows.Forms.NumericUpDown();
            this.cbxBackward = new System.Windows.Forms.CheckBox();
            this.tbcAdressing.SuspendLayout();
            this.tbpP2P.SuspendLayout();
            this.tbpPrimary.SuspendLayout();
            this.gbxPrimExplicit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudPrimSingle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPrimFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPrimTo)).BeginInit();
            this.tbpSecondary.SuspendLayout();
            this.gbxSecExplicit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudSecSingle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSecFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSecTo)).BeginInit();
            this.gbxSecWildcard.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudNumberOfWildCards)).BeginInit();
            this.SuspendLayout();
            // 
            // tbcAdressing
            // 
            this.tbcAdressing.Controls.Add(this.tbpP2P);
            this.tbcAdressing.Controls.Add(this.tbpPrimary);
            this.tbcAdressing.Controls.Add(this.tbpSecondary);
            this.tbcAdressing.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbcAdressing.Location = new System.Drawing.Point(0, 0);
            this.tbcAdressing.Name = "tbcAdressing";
            this.tbcAdressing.SelectedIndex = 0;
            this.tbcAdressing.Size = new System.Drawing.Size(350, 260);
            this.tbcAdressing.TabIndex = 10;
            this.tbcAdressing.SelectedIndexChanged += new System.EventHandler(this.tbcAdressing_SelectedIndexChanged);
            // 
            // tbpP2P
            // 
            this.tbpP2P.Controls.Add(this.radioASCII);
            this.tbpP2P.Controls.Add(this.radioMBus);
            this.tbpP2P.Location = new System.Drawing.Point(4, 22);
            this.tbpP2P.Name = "tbpP2P";
            this.tbpP2P.Size = new System.Drawing.Size(342, 234);
            this.tbpP2P.TabIndex = 2;
            this.tbpP2P.Text = "Point to point";
            this.tbpP2P.UseVisualStyleBackColor = true;
            // 
            // radioASCII
            // 
            this.radioASCII.AutoSize = true;
            this.radioASCII.Location = new System.Drawing.Point(13, 43);
            this.radioASCII.Name = "radioASCII";
            this.radioASCII.Size = new System.Drawing.Size(52, 17);
            this.radioASCII.TabIndex = 4;
            this.radioASCII.Text = "ASCII";
            this.radioASCII.UseVisualStyleBackColor = true;
            // 
            // radioMBus
            // 
            this.radioMBus.AutoSize = true;
            this.radioMBus.Checked = true;
            this.radioMBus.Location = new System.Drawing.Point(13, 20);
            this.radioMBus.Name = "radioMBus";
            this.radioMBus.Size = new System.Drawing.Size(55, 17);
            this.radioMBus.TabIndex = 3;
            this.radioMBus.TabStop = true;
            this.radioMBus.Text = "M-Bus";
            this.radioMBus.UseVisualStyleBackColor = true;
            this.radioMBus.CheckedChanged += new System.EventHandler(this.radioMBus_CheckedChanged);
            // 
            // tbpPrimary
            // 
            this.tbpPrimary.Controls.Add(this.gbxPrimExplicit);
            this.tbpPrimary.Location = new System.Drawing.Point(4, 22);
            this.tbpPrimary.Name = "tbpPrimary";
            this.tbpPrimary.Padding = new System.Windows.Forms.Padding(3);
            this.tbpPrimary.Size = new System.Drawing.Size(342, 234);
            this.tbpPrimary.TabIndex = 0;
            this.tbpPrimary.Text = "Primary";
            this.tbpPrimary.UseVisualStyleBackColor = true;
            // 
            // gbxPrimExplicit
            // 
            this.gbxPrimExplicit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbxPrimExplicit.Controls.Add(this.nudPrimSingle);
            this.gbxPrimExplicit.Controls.Add(this.nudPrimFrom);
            this.gbxPrimExplicit.Controls.Add(this.rdbPrimSingle);
            this.gbxPrimExplicit.Controls.Add(this.rdbPrimRange);
            this.gbxPrimExplicit.Controls.Add(this.lblPrimLower);
            this.gbxPrimExplicit.Controls.Add(this.nudPrimTo);
            this.gbxPrimExplicit.Controls.Add(this.lblPrimUpper);
            this.gbxPrimExplicit.Location = new System.Drawing.Point(15, 6);
            this.gbxPrimExplicit.Name = "gbxPrimExplicit";
            this.gbxPrimExplicit.Size = new System.Drawing.Size(321, 136);
            this.gbxPrimExplicit.TabIndex = 12;
            this.gbxPrimExplicit.TabStop = false;
            this.gbxPrimExplicit.Text = "  Explicit search";
            // 
            // nudPrimSingle
            // 
            this.nudPrimSingle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.nudPrimSingle.Location = new System.Drawing.Point(160, 21);
            this.nudPrimSingle.Maximum = new decimal(new int[] {
            250,
            0,
            0,
            0});
            this.nudPrimSingle.Name = "nudPrimSingle";
            this.nudPrimSingle.Size = new System.Drawing.Size(155, 20);
            this.nudPrimSingle.TabIndex = 20;
            this.nudPrimSingle.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.nudPrimSingle.ValueChanged += new System.EventHandler(this.PrimValueChanged);
            // 
            // nudPrimFrom
            // 
            this.nudPrimFrom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.nudPrimFrom.Location = new System.Drawing.Point(160, 79);
            this.nudPrimFrom.Maximum = new decimal(new int[] {
            250,
            0,
            0,
            0});
            this.nudPrimFrom.Name = "nudPrimFrom";
            this.nudPrimFrom.Size = new System.Drawing.Size(155, 20);
            this.nudPrimFrom.TabIndex = 14;
            this.nudPrimFrom.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.nudPrimFrom.ValueChanged += new System.EventHandler(this.PrimValueChanged);
            // 
            // rdbPrimSingle
            // 
            this.rdbPrimSingle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rdbPrimSingle.Location = new System.Drawing.Point(9, 20);
            this.rdbPrimSingle.Name = "rdbPrimSingle";
            this.rdbPrimSingle.Size = new System.Drawing.Size(145, 22);
            this.rdbPrimSingle.TabIndex = 19;
            this.rdbPrimSingle.Text = "Single address";
            this.rdbPrimSingle.CheckedChanged += new System.EventHandler(this.rdbPrimChoizeChanged);
            // 
            // rdbPrimRange
            // 
            this.rdbPrimRange.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rdbPrimRange.Location = new System.Drawing.Point(9, 49);
            this.rdbPrimRange.Name = "rdbPrimRange";
            this.rdbPrimRange.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.rdbPrimRange.Size = new System.Drawing.Size(145, 22);
            this.rdbPrimRange.TabIndex = 18;
            this.rdbPrimRange.Text = "Address range";
            this.rdbPrimRange.CheckedChanged += new System.EventHandler(this.rdbPrimChoizeChanged);
            // 
            // lblPrimLower
            // 
            this.lblPrimLower.Location = new System.Drawing.Point(9, 79);
            this.lblPrimLower.Name = "lblPrimLower";
            this.lblPrimLower.Size = new System.Drawing.Size(145, 22);
            this.lblPrimLower.TabIndex = 17;
            this.lblPrimLower.Text = "Lower limit";
            this.lblPrimLower.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // nudPrimTo
            // 
            this.nudPrimTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.nudPrimTo.Location = new System.Drawing.Point(160, 107);
            this.nudPrimTo.Maximum = new decimal(new int[] {
            250,
            0,
            0,
            0});
            this.nudPrimTo.Name = "nudPrimTo";
            this.nudPrimTo.Size = new System.Drawing.Size(155, 20);
            this.nudPrimTo.TabIndex = 15;
            this.nudPrimTo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.nudPrimTo.Value = new decimal(new int[] {
            250,
            0,
            0,
            0});
            this.nudPrimTo.ValueChanged += new System.EventHandler(this.PrimValueChanged);
            // 
            // lblPrimUpper
            // 
            this.lblPrimUpper.Location = new System.Drawing.Point(12, 107);
            this.lblPrimUpper.Name = "lblPrimUpper";
            this.lblPrimUpper.Size = new System.Drawing.Size(142, 22);
            this.lblPrimUpper.TabIndex = 16;
            this.lblPrimUpper.Text = "Upper limit";
            this.lblPrimUpper.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbpSecondary
            // 
            this.tbpSecondary.Controls.Add(this.cbxSecWildcards);
            this.tbpSecondary.Controls.Add(this.cbxSecExplicit);
            this.tbpSecondary.Controls.Add(this.gbxSecExplicit);
            this.tbpSecondary.Controls.Add(this.gbxSecWildcard);
            this.tbpSecondary.Location = new System.Drawing.Point(4, 22);
            this.tbpSecondary.Name = "tbpSecondary";
            this.tbpSecondary.Padding = new System.Windows.Forms.Padding(3);
            this.tbpSecondary.Size = new System.Drawing.Size(342, 234);
            this.tbpSecondary.TabIndex = 1;
            this.tbpSecondary.Text = "Secondary";
            this.tbpSecondary.UseVisualStyleBackColor = true;
            // 
            // cbxSecWildcards
            // 
            this.cbxSecWildcards.AutoSize = true;
            this.cbxSecWildcards.Location = new System.Drawing.Point(3, 148);
            this.cbxSecWildcards.Name = "cbxSecWildcards";
            this.cbxSecWildcards.Size = new System.Drawing.Size(15, 14);
            this.cbxSecWildcards.TabIndex = 10;
            this.cbxSecWildcards.UseVisualStyleBackColor = true;
            this.cbxSecWildcards.CheckedChanged += new System.EventHandler(this.cbxSecChoizeChanged);
            // 
            // cbxSecExplicit
            // 
            this.cbxSecExplicit.AutoSize = true;
            this.cbxSecExplicit.Location = new System.Drawing.Point(3, 6);
            this.cbxSecExplicit.Name = "cbxSecExplicit";
            this.cbxSecExplicit.Size = new System.Drawing.Size(15, 14);
            this.cbxSecExplicit.TabIndex = 11;
            this.cbxSecExplicit.UseVisualStyleBackColor = true;
            this.cbxSecExplicit.CheckedChanged += new System.EventHandler(this.cbxSecChoizeChanged);
            // 
            // gbxSecExplicit
            // 
            this.gbxSecExplicit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbxSecExplicit.Controls.Add(this.nudSecSingle);
            this.gbxSecExplicit.Controls.Add(this.lblSecLower);
            this.gbxSecExplicit.Controls.Add(this.rdbSecSingle);
            this.gbxSecExplicit.Controls.Add(this.rdbSecRange);
            this.gbxSecExplicit.Controls.Add(this.nudSecFrom);
            this.gbxSecExplicit.Controls.Add(this.nudSecTo);
            this.gbxSecExplicit.Controls.Add(this.lblSecUpper);
            this.gbxSecExplicit.Location = new System.Drawing.Point(15, 6);
            this.gbxSecExplicit.Name = "gbxSecExplicit";
            this.gbxSecExplicit.Size = new System.Drawing.Size(321, 136);
            this.gbxSecExplicit.TabIndex = 11;
            this.gbxSecExplicit.TabStop = false;
            this.gbxSecExplicit.Text = "  Explicit search";
            // 
            // nudSecSingle
            // 
            this.nudSecSingle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.nudSecSingle.Location = new System.Drawing.Point(160, 21);
            this.nudSecSingle.Maximum = new decimal(new int[] {
            99999999,
            0,
            0,
            0});
            this.nudSecSingle.Name = "nudSecSingle";
            this.nudSecSingle.Size = new System.Drawing.Size(155, 20);
            this.nudSecSingle.TabIndex = 13;
            this.nudSecSingle.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.nudSecSingle.ValueChanged += new System.EventHandler(this.SecValueChanged);
            // 
            // lblSecLower
            // 
            this.lblSecLower.Location = new System.Drawing.Point(6, 79);
            this.lblSecLower.Name = "lblSecLower";
            this.lblSecLower.Size = new System.Drawing.Size(148, 22);
            this.lblSecLower.TabIndex = 9;
            this.lblSecLower.Text = "Lower limit";
            this.lblSecLower.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // rdbSecSingle
            // 
            this.rdbSecSingle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rdbSecSingle.Location = new System.Drawing.Point(9, 20);
            this.rdbSecSingle.Name = "rdbSecSingle";
            this.rdbSecSingle.Size = new System.Drawing.Size(145, 22);
            this.rdbSecSingle.TabIndex = 12;
            this.rdbSecSingle.Text = "Single address";
            this.rdbSecSingle.CheckedChanged += new System.EventHandler(this.rdbSecExplizitChoizeChanged);
            // 
            // rdbSecRange
            // 
            this.rdbSecRange.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rdbSecRange.Location = new System.Drawing.Point(9, 49);
            this.rdbSecRange.Name = "rdbSecRange";
            this.rdbSecRange.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.rdbSecRange.Size = new System.Drawing.Size(145, 22);
            this.rdbSecRange.TabIndex = 11;
            this.rdbSecRange.Text = "Address range";
            this.rdbSecRange.CheckedChanged += new System.EventHandler(this.rdbSecExplizitChoizeChanged);
            // 
            // nudSecFrom
            // 
            this.nudSecFrom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.nudSecFrom.Location = new System.Drawing.Point(160, 79);
            this.nudSecFrom.Maximum = new decimal(new int[] {
            99999999,
            0,
            0,
            0});
            this.nudSecFrom.Name = "nudSecFrom";
            this.nudSecFrom.Size = new System.Drawing.Size(155, 20);
            this.nudSecFrom.TabIndex = 6;
            this.nudSecFrom.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.nudSecFrom.Value = new decimal(new int[] {
            4900000,
            0,
            0,
            0});
            this.nudSecFrom.ValueChanged += new System.EventHandler(this.SecValueChanged);
            // 
            // nudSecTo
            // 
            this.nudSecTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.nudSecTo.Location = new System.Drawing.Point(160, 107);
            this.nudSecTo.Maximum = new decimal(new int[] {
            99999999,
            0,
            0,
            0});
            this.nudSecTo.Name = "nudSecTo";
            this.nudSecTo.Size = new System.Drawing.Size(155, 20);
            this.nudSecTo.TabIndex = 7;
            this.nudSecTo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.nudSecTo.Value = new decimal(new int[] {
            4901000,
            0,
            0,
            0});
            this.nudSecTo.ValueChanged += new System.EventHandler(this.SecValueChanged);
            // 
            // lblSecUpper
            // 
            this.lblSecUpper.Location = new System.Drawing.Point(12, 107);
            this.lblSecUpper.Name = "lblSecUpper";
            this.lblSecUpper.Size = new System.Drawing.Size(142, 22);
            this.lblSecUpper.TabIndex = 8;
            this.lblSecUpper.Text = "Upper limit";
            this.lblSecUpper.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // gbxSecWildcard
            // 
            this.gbxSecWildcard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbxSecWildcard.Controls.Add(this.lblNumberOfWildCards);
            this.gbxSecWildcard.Controls.Add(this.nudNumberOfWildCards);
            this.gbxSecWildcard.Controls.Add(this.cbxBackward);
            this.gbxSecWildcard.Location = new System.Drawing.Point(15, 148);
            this.gbxSecWildcard.Name = "gbxSecWildcard";
            this.gbxSecWildcard.Size = new System.Drawing.Size(321, 78);
            this.gbxSecWildcard.TabIndex = 10;
            this.gbxSecWildcard.TabStop = false;
            this.gbxSecWildcard.Text = "  Wildcard search";
            // 
            // lblNumberOfWildCards
            // 
            this.lblNumberOfWildCards.Location = new System.Drawing.Point(6, 22);
            this.lblNumberOfWildCards.Name = "lblNumberOfWildCards";
            this.lblNumberOfWildCards.Size = new System.Drawing.Size(148, 22);
            this.lblNumberOfWildCards.TabIndex = 2;
            this.lblNumberOfWildCards.Text = "Number of Wildcards";
            this.lblNumberOfWildCards.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nudNumberOfWildCards
            // 
            this.nudNumberOfWildCards.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.nudNumberOfWildCards.Location = new System.Drawing.Point(160, 22);
            this.nudNumberOfWildCards.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.nudNumberOfWildCards.Maximum = new decimal(new int[] {
            7,
            0,
            0,
            0});
            this.nudNumberOfWildCards.Minimum = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.nudNumberOfWildCards.Name = "nudNumberOfWildCards";
            this.nudNumberOfWildCards.Size = new System.Drawing.Size(155, 20);
            this.nudNumberOfWildCards.TabIndex = 1;
            this.nudNumberOfWildCards.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.nudNumberOfWildCards.Value = new decimal(new int[] {
            6,
            0,
            0,
            0});
            this.nudNumberOfWildCards.ValueChanged += new System.EventHandler(this.SecValueChanged);
            // 
            // cbxBackward
            // 
            this.cbxBackward.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxBackward.AutoSize = true;
            this.cbxBackward.Checked = true;
            this.cbxBackward.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxBackward.Location = new System.Drawing.Point(198, 52);
            this.cbxBackward.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cbxBackward.Name = "cbxBackward";
            this.cbxBackward.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.cbxBackward.Size = new System.Drawing.Size(117, 17);
            this.cbxBackward.TabIndex = 3;
            this.cbxBackward.Text = "Backward direction";
            this.cbxBackward.UseVisualStyleBackColor = true;
            this.cbxBackward.CheckedChanged += new System.EventHandler(this.cbxBackward_CheckedChanged);
            // 
            // SearchControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbcAdressing);
            this.Name = "SearchControl";
            this.Size = new System.Drawing.Size(350, 260);
            this.tbcAdressing.ResumeLayout(false);
            this.tbpP2P.ResumeLayout(false);
            this.tbpP2P.PerformLayout();
            this.tbpPrimary.ResumeLayout(false);
            this.gbxPrimExplicit.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudPrimSingle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPrimFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPrimTo)).EndInit();
            this.tbpSecondary.ResumeLayout(false);
            this.tbpSecondary.PerformLayout();
            this.gbxSecExplicit.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudSecSingle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSecFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSecTo)).EndInit();
            this.gbxSecWildcard.ResumeLayout(false);
            this.gbxSecWildcard.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudNumberOfWildCards)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
