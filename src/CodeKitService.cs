/*
 * Reads one operation byte and takes no action for any code, including CLOSE_CONNECTION.
 */
using UnityEngine;


public class CodeKitService : IService
{
	private const int CLOSE_CONNECTION = 0x02;

	public override void ProcessMessage (ConnectBase conn, ByteBuffer data)
	{
		int operationCode = data.readByte();
		switch (operationCode) {
		case CLOSE_CONNECTION:
			break;
		}
	}
}
