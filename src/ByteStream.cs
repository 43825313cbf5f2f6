/*
 * The constructor used makes an instance either write-only or read-only. Vector3 is three floats
 * and Quaternion four floats in x, y, z, w order, and strings are length-prefixed, so each
 * Deserialize call must match the Serialize call at the same place.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// A network packet: values are written one after another and read back in the same order.
/// </summary>
public class ByteStream {
	private MemoryStream stream;
	private BinaryWriter writer;
	private BinaryReader reader;
	
	/// <summary>
	/// Only the writer exists here, so a Deserialize call on a stream built this way throws
	/// NullReferenceException.
	/// </summary>
	public ByteStream(){
		stream = new MemoryStream();
		writer = new BinaryWriter(stream);
	}
	
	/// <summary>
	/// Reads a received packet from its start.
	/// </summary>
	public ByteStream(byte[] bytes){
		stream = new MemoryStream(bytes);
		reader = new BinaryReader(stream);
	}
	
	public byte[] Bytes {
		// ToArray gives the whole contents, whatever the stream position is.
		get { return stream.ToArray(); }
	}
	
	public void Serialize(int value){
		writer.Write(value);
	}
	
	public void Serialize(float value){
		writer.Write(value);
	}
	
	public void Serialize(string value){
		writer.Write(value);
	}
	
	public void Serialize(Vector3 value){
		writer.Write(value.x);
		writer.Write(value.y);
		writer.Write(value.z);
	}
	
	/// <summary>
	/// Sixteen bytes: x, y, z, then w, the order the matching Deserialize reads back.
	/// </summary>
	public void Serialize(Quaternion value){
		writer.Write(value.x);
		writer.Write(value.y);
		writer.Write(value.z);
		writer.Write(value.w);
	}
	
	public void Deserialize(ref int value){
		value = reader.ReadInt32();
	}
	
	public void Deserialize(ref float value){
		value = reader.ReadSingle();
	}
	
	public void Deserialize(ref string value){
		value = reader.ReadString();
	}
	
	public void Deserialize(ref Vector3 value){
		value = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
	}
	
	public void Deserialize(ref Quaternion value){
		value = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
	}
}
