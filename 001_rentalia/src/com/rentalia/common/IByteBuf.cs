/*
 * Declares a byte buffer contract that turns primitives, strings and arrays into bytes and reads
 * them back, with location getting or setting a position in the buffer. Strings and short and int
 * arrays come in small, medium and large variants on both the write and the read side.
 */
using System;
using System.Runtime.CompilerServices;
using com.rentalia;
using UnityEngine;
using Object = System.Object;
using String = System.String;
namespace com.rentalia.common
{
	public interface IByteBuf
	{
	    int len();
	    string toString();
	    byte[] toBytes();
	    byte[] slc(int startIndex, int endIndex);
	    void write(int b);
	    void write(byte[] b);
	    void write(byte[] b, int off, int len);
	    void writeBoolean(bool v);
	    void writeByte(byte v);
	    /// <summary>
	    /// Unsigned writes take the next wider signed type so the whole unsigned range fits; for
	    /// example, 255 as a byte needs a short and 65535 as an unsigned short needs an int.
	    /// </summary>
	    void writeUnsignedByte(short v);
	    void writeShort(short v);
	    void writeUnsignedShort(int v);
	    void writeChar(Char v);
	    void writeInt(int v);
	    void writeUnsignedInt(long v);
	    void writeLong(long v);
	    void writeFloat(float v);
	    void writeDouble(double v);
	    void writeLargeString(string s);
	    void writeSmallString(string s);
	    void writeMediumString(string s);
	    void writeLargeByteArray(byte[] bytes);
	    void writeSmallByteArray(byte[] bytes);
	    void writeMediumByteArray(byte[] bytes);
	    void writeLargeShortArray(short[] values);
	    void writeSmallShortArray(short[] values);
	    void writeMediumShortArray(short[] values);
	    void writeLargeIntArray(int[] values);
	    void writeSmallIntArray(int[] values);
	    void writeMediumIntArray(int[] values);
	    void readFully(byte[] readToThis);
	    void readFully(byte[] readToThis, int off, int len);
	    int skipBytes(int n);
	    /// <summary>
	    /// Using the setter and the getter together lets a caller save the current position and
	    /// later move back to it.
	    /// </summary>
	    void location(int n);
	    int location();
	    void reset();
	    bool readBoolean();
	    byte read();
	    /// <summary>
	    /// Unsigned reads return the same wider types, so a stored byte 0xFF reads as 255 rather
	    /// than -1.
	    /// </summary>
	    short readUnsignedByte();
	    short readShort();
	    int readUnsignedShort();
	    char readChar();
	    int readInt();
	    long readUnsignedInt();
	    long readLong();
	    float readFloat();
	    double readDouble();
	    string readSmallString();
	    string readMediumString();
	    string readLargeString();
	    byte[] readSmallByteArray();
	    byte[] readMediumByteArray();
	    short[] readSmallShortArray();
	    short[] readLargeShortArray();
	    short[] readMediumShortArray();
	    byte[] readLargeByteArray();
	    byte[] readBytes(int size);
	    int[] readSmallIntArray();
	    int[] readLargeIntArray();
	    int[] readMediumIntArray();
	    long[] readSmallLongArray();
	    long[] readLargeLongArray();
	    long[] readMediumLongArray();
	    float[] readSmallFloatArray();
	    float[] readLargeFloatArray();
	    float[] readMediumFloatArray();
	    double[] readSmallDoubleArray();
	    double[] readLargeDoubleArray();
	    double[] readMediumDoubleArray();
	}
}
