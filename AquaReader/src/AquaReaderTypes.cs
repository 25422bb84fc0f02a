using System;
using System.Drawing;

namespace AquaReader
{
    /// <summary>
    /// Protocol the reader answers REQ_UD2 with; the value is sent after CI 50 as one byte
    /// (ToString("X") gives two digits for a byte enum).
    /// </summary>
    public enum AquaReaderProtocolType : byte
    {
        Standard = 0,
        Service = 1,
        Calibration = 2,
        User = 3
    }

    /// <summary>
    /// M-Bus medium codes the reader can be set to.
    /// </summary>
    public enum Medium
    {
        Invalide = 0,
        WarmWater = 6,
        Water = 7
    }

    /// <summary>
    /// Camera and clock of a picture; the value is sent as one byte in the picture request.
    /// </summary>
    public enum CameraPictureType : byte
    {
        Camera0_12Mhz = 0,
        Camera0_48Mhz = 1,
        Camera1_12Mhz = 2,
        Camera1_48Mhz = 3
    }

    public enum ReadOutPictureEventType
    {
        CancelReadOut,
        SavePicture,
        SaveRawPictureFile
    }

    public enum ErrorCodeType
    {
        Error_No,
        Error_RFID,
        Error_Algorithm,
        Error_PictureEnergy,
        Error_CameraCalibration
    }

    /// <summary>
    /// States of the administrator's telegram sequences. The picture read-out may be cancelled
    /// only in the states before ChangeToStandardProtocol, so that order must stay.
    /// </summary>
    public enum CommunicationState
    {
        ChangeAccesslevel,
        WriteParameters,
        MakePicture,
        ChangeToProtocol,
        GetProtocolData,
        GetPictureData,
        GetPictureMetaData,
        ChangeToStandardProtocol,
        ChangeToAccesslevel3,
        Finished
    }

    public delegate void ErrorEventHandler(int intErrorNumber, string strErrorDescription);

    public delegate void NewPictureReceivedEventHandle(Bitmap bmpPicture, bool bolFinished, string strMetaData);

    public delegate void ReadOutEventHandle(ReadOutPictureEventType rpeType, string strFileName);
}
