/*
 * Reads fixed-layout byte packets. A parser finds the two-byte header, pulls three signed 16-bit
 * angles from an offset after it, and turns one state byte into a HandState by testing masks in
 * priority order.
 */
using UnityEngine;
using System;

#region Interface

public enum HandState {
  StateNULL = 0,
  StateReset,//重置
  StateConfirm,//確認
  StateBack,//返回
  StateLeft,//左鍵
  StateRight//右鍵
}

enum MenuStates
{
  StateReset = 0x80,//重置
  StateConfirm = 0x40,//確認
  StateBack = 0x20,//返回
  StateRight = 0x08,//右鍵
  StateLeft = 0x0c,//左鍵
  StateNONE = 0x00
}

public interface IDataParese {
  int FindHead(byte[] data);
  Vector3 GetEularAngle(byte[] data, int headerPos=0, int offset=10);
  HandState GetState(byte[] data, int pos);
  bool IsState(byte[] data, int mask, int pos = 2);
}

public abstract class DataParse : IDataParese {
  public static readonly int MaskReset = 0x80;//重置
  public static readonly int MaskConfirm = 0x40;//確認
  public static readonly int MaskBack = 0x20;//返回
  public static readonly int MaskLeft = 0x0c;//左鍵
  public static readonly int MaskRight = 0x08;//右鍵
      
  protected static readonly byte[] header = { 0x5F, 0x60 };
  public abstract int FindHead(byte[] data);
  public abstract Vector3 GetEularAngle(byte[] data,int headerPos=0, int offset=10);
  public abstract HandState GetState(byte[] data, int pos);
  public abstract bool IsState(byte[] data,int mask, int pos = 2);
}

#endregion


#region Impletement
public class ImpDataParse : DataParse {

  public override int FindHead(byte[] data) {
    int headerLocal = -1;
    int index = 0;
    // Returns -1 when no match is found, including arrays shorter than two bytes, where the loop
    // body never runs.
    for (int i = 0; i < data.Length - 1; i++) {
      if (header[0] == data[i]) {
        index = 1;
      }
      if ((1 == index) && (header[1] == (data[i + 1]))) {
        headerLocal = i;
        break;
      }
    }
    return headerLocal;
  }
  
  public override Vector3 GetEularAngle(byte[] data,int headerPos=0, int offset=10) {
    int yInt, pInt, rInt;
    byte[] bytes = new byte[2];
    // Each value is stored high byte first; placing it into bytes[1] and the low byte into
    // bytes[0] suits BitConverter on a little-endian platform, so bytes 0x01, 0x2C read as 300.
    bytes[1] = data[headerPos + offset];
    bytes[0] = data[headerPos + offset + 1];
    yInt = BitConverter.ToInt16(bytes, 0);
    bytes[1] = data[headerPos + offset + 2];
    bytes[0] = data[headerPos + offset + 1 + 2];
    pInt = BitConverter.ToInt16(bytes, 0);
    bytes[1] = data[headerPos + offset + 4];
    bytes[0] = data[headerPos + offset + 1 + 4];
    rInt = BitConverter.ToInt16(bytes, 0);
    int adj = -1;

    // XOR with -1 then adding one is two's complement negation, so 300 becomes -300 and the angle
    // -3.00; every angle is sign-flipped and divided by 100.
    yInt = yInt ^ adj;
    yInt = yInt + 1;
    pInt = pInt ^ adj;
    pInt = pInt + 1;
    rInt = rInt ^ adj;
    rInt = rInt + 1;


    float yaw = ((float)yInt / 100);
    float pitch = ((float)pInt / 100);
    float roll = ((float)rInt / 100);
    return new Vector3(yaw, pitch, roll);
  }

  public override HandState GetState(byte[] data, int pos) {
    HandState _state = HandState.StateNULL;
    // Order sets priority: a state byte of 0xC0 has both the Reset and Confirm bits set and yields
    // StateReset.
    if (IsState(data, DataParse.MaskReset,pos)) {
      _state = HandState.StateReset;
      return _state;
    }
    if (IsState(data, DataParse.MaskConfirm,pos)) {
      _state= HandState.StateConfirm;
      return _state;
    }
    if (IsState(data, DataParse.MaskBack,pos)) {
      _state = HandState.StateBack;
      return _state;
    }
    if (IsState(data, DataParse.MaskLeft,pos)) {
      _state = HandState.StateLeft;
      return _state;
    }
    if (IsState(data, DataParse.MaskRight,pos)) {
      _state = HandState.StateRight;
      return _state;
    }
    return _state;
  }

	public override bool IsState(byte[] data, int mask, int pos = 2) {
    int res = data[pos] & mask;
    // Masks without bit 0x08 match if any of their bits are set. Masks with it need 0x08 set and
    // bit 0x04 equal to the mask's, so a byte of 0x0C yields Left and 0x08 yields Right.
    if ((0x08 & mask) == 0) {
      return !(0 == res);
    }

	return (data[pos] & 0x08) != 0 && ((data[pos] & 0x04) == (mask & 0x04));
	    }
	}

	#endregion
