/*
 * Groups six LoRa key and address fields as BaseLibrary.Byte arrays, each null until a caller
 * assigns it.
 */
using BaseLibrary;
using System;

namespace VelnefenLibrary
{
  public class LoRaInfo
  {
    public BaseLibrary.Byte[] AppEUI = null;
    public BaseLibrary.Byte[] AppKey = null;
    public BaseLibrary.Byte[] AppSKey = null;
    public BaseLibrary.Byte[] DevAddr = null;
    public BaseLibrary.Byte[] DevEUI = null;
    public BaseLibrary.Byte[] NwkSKey = null;
  }
}
