/*
 * Splits a 32-bit error code into a bit-field byte (bits 0–7), a type byte (bits 8–15) and a
 * signed 16-bit value (bits 16–31). It can rebuild the code from those parts and sort the type and
 * bit field into an ErrorCodeType category. Setting ReceivedErrorCode is the only way the three
 * parts are filled; they start at zero, which classifies as Error_No.
 */
using System;

namespace AquaReader
{
    public class ErrorCode
    {
        private byte _btyErrorBitField = 0x00;
        private byte _btyErrorType = 0x00;
        private Int16 _shtErrorValue = 0x0000;

        public int ReceivedErrorCode
        {
            get { return getErrorCode(); }
            set { setErrorCode(value); }
        }

        public byte ErrorBitField
        {
            get { return _btyErrorBitField; }
        }

        public byte ErrorType
        {
            get { return _btyErrorType; }
        }

        public Int16 ErrorValue
        {
            get { return _shtErrorValue; }
        }

        public ErrorCodeType ReceivedErrorType
        {
            get { return getReceivedErrorType(); }
        }

        private int getErrorCode()
        {
            // Example: value 2, type 0x09 and bit field 0x01 give (2<<16)+(9<<8)+1 = 131072+2304+1
            // = 133377.
            return (_shtErrorValue << 16) + ((_btyErrorType << 8) + _btyErrorBitField);
        }

        private void setErrorCode(int intErrorCode)
        {
            // Casts keep only the low bits of each shift, so 133377 (0x20901) splits into bit
            // field 0x01, type 0x09 and value 2.
            _btyErrorBitField = (byte)intErrorCode;
            _btyErrorType = (byte)(intErrorCode >> 8);
            _shtErrorValue = (Int16)(intErrorCode >> 16);
        }

        /// <summary>
        /// The checks run in order and each later match overwrites the earlier one. Camera
        /// calibration therefore wins over picture energy, which wins over algorithm, which wins
        /// over RFID. For example, type 0x02 with bit field 0x01 yields Error_Algorithm.
        /// </summary>
        private ErrorCodeType getReceivedErrorType()
        {
            ErrorCodeType ectErrorType = ErrorCodeType.Error_No;

            if (_btyErrorType >= 0x01 && _btyErrorType <= 0x04)
                ectErrorType = ErrorCodeType.Error_RFID;

            if (_btyErrorBitField > 0x00 ||
                (_btyErrorType >= 0x07 && _btyErrorType <= 0x0A) ||
                _btyErrorType == 0x19)
                ectErrorType = ErrorCodeType.Error_Algorithm;

            if ((_btyErrorType >= 0x05 && _btyErrorType <= 0x06) ||
                (_btyErrorType >= 0x0B && _btyErrorType <= 0x0C))
                ectErrorType = ErrorCodeType.Error_PictureEnergy;

            if ((_btyErrorType >= 0x0D && _btyErrorType <= 0x18) || _btyErrorType == 0x1A)
                ectErrorType = ErrorCodeType.Error_CameraCalibration;

            // Type 0 or any type above 0x1A, with a zero bit field, stays Error_No.
            return ectErrorType;
        }
    }
}
