/*
 * Holds the conditions for primary and secondary device searches as a serializable settings
 * object. Integer limits are clamped through checkRange on assignment: primary values to 0–250 and
 * secondary values to 0–99999999. The wildcard number and the boolean flags are stored as given.
 * Defaults select a single-device primary search over the range up to 250, and a backward wildcard
 * secondary search with number 6.
 */
using System;

namespace Device
{
    [Serializable()]
    public class SearchConditionSettings
    {
        /// <summary>
        /// Has no initializer, so the connection type starts at 0.
        /// </summary>
        private int _intConnectionType;
        private bool _bolSecSingle = false;
        private int _intSinglePrimary = 0;
        private int _intPrimaryLowerValue = 0;
        private int _intSingleSecondary = 0;
        private int _intSecondaryLowerValue = 0;
        private bool _bolPrimSingle = true;
        private int _intPrimaryUpperValue = 250;
        private int _intSecondaryUpperValue = 99999999;
        private bool _bolSecWildcard = true;
        private int _intSecWildcardNumber = 6;
        private bool _bolSecWildcardBackward = true;

        public SearchConditionSettings()
        {
            // An auto-property would start as false, so the constructor turns PointToPoint_MBus on
            // by default.
            PointToPoint_MBus = true;
        }

        public int ConnectionType
        {
            get { return _intConnectionType; }
            set { _intConnectionType = value; }
        }
        public bool PrimarySearchSingleDevice
        {
            get { return _bolPrimSingle; }
            set { _bolPrimSingle = value; }
        }
        public int PrimarySearchSingleDeviceValue
        {
            get { return _intSinglePrimary; }
            // Out-of-range input is clamped rather than rejected: 300 is stored as 250 and -1 as
            // 0.
            set { _intSinglePrimary = checkRange(value, 0, 250); }
        }
        public int PrimarySearchRangeLowerLimit
        {
            get { return _intPrimaryLowerValue; }
            set { _intPrimaryLowerValue = checkRange(value, 0, 250); }
        }
        public int PrimarySearchRangeUpperLimit
        {
            get { return _intPrimaryUpperValue; }
            set { _intPrimaryUpperValue = checkRange(value, 0, 250); }
        }
        public bool SecondarySearchWildcard
        {
            get { return _bolSecWildcard; }
            set { _bolSecWildcard = value; }
        }
        public int SecondarySearchWildcardNumber
        {
            get { return _intSecWildcardNumber; }
            set { _intSecWildcardNumber = value; }
        }
        public bool SecondarySearchWildcardBackward
        {
            get { return _bolSecWildcardBackward; }
            set { _bolSecWildcardBackward = value; }
        }
        public bool SecondarySearchExplicitSingleAddress
        {
            get { return _bolSecSingle; }
            set { _bolSecSingle = value; }
        }
        public int SecondarySearchExplicitSingleAddressValue
        {
            get { return _intSingleSecondary; }
            // Secondary limits are capped at 99999999, the largest eight-digit value.
            set { _intSingleSecondary = checkRange(value, 0, 99999999); }
        }
        public int SecondraySearchExplicitRangeLowerLimit
        {
            get { return _intSecondaryLowerValue; }
            set { _intSecondaryLowerValue = checkRange(value, 0, 99999999); }
        }
        public int SecondraySearchExplicitRangeUpperLimit
        {
            get { return _intSecondaryUpperValue; }
            set { _intSecondaryUpperValue = checkRange(value, 0, 99999999); }
        }

        public bool PointToPoint_MBus { get; set; }

        /// <summary>
        /// Returns the value unchanged when it lies within [lower, upper], otherwise the nearer
        /// bound. With lower 0 and upper 250, 251 gives 250 and -3 gives 0. If lower exceeded
        /// upper, the upper test runs second and would win.
        /// </summary>
        private int checkRange(int intValueToCheck, int intLowerValue, int intUpperValue)
        {
            int intReturnValue = intValueToCheck;

            if (intValueToCheck < intLowerValue) intReturnValue = intLowerValue;
            if (intValueToCheck > intUpperValue) intReturnValue = intUpperValue;

            return intReturnValue;
        }
    }
}
