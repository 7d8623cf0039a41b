/*
 * Handles login and session messages: reads a one-byte subtype and shows a message box for it,
 * reading any text ids and arguments that follow. The shutdown and forced-logout boxes exit the
 * application from their callback.
 */
using UnityEngine;
public class LoginService : IService
{
    private const int CREATE_ROLE = 1;
    private const int FORBID_CREATE = 2;
    private const int SERVER_MESSAGEBOX = 3;
    private const int SHUT_DOWN_BY_SERVER = 4;
    private const int HAS_PLAYER_NAME = 5;
    private const int ANTI_MESSAGEBOX = 6;
    private const int PASSWORD_WRONG = 8;
    private const int FORCE_LOGOUT = 9;
    private const int RECOREDOG_SYNC = 10;

    public LoginService()
    {
    }

    public override void ProcessMessage(ConnectBase conn, ByteBuffer data)
    {         
        int cmd = data.readByte();         
        switch (cmd)
        {
            // CREATE_ROLE and HAS_PLAYER_NAME read nothing beyond the subtype.
            case CREATE_ROLE:                 
                break;
            case FORBID_CREATE:
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("15005"), null, 2);           
                break;
            case SERVER_MESSAGEBOX:
                // Layout: box type byte, text id int, argument count byte, then a type byte and an
                // int for each argument. Type 0 shows the int as a number; any other type looks
                // the int up as a text id. Example: the pair (0, 5) becomes "5". If the text has
                // more placeholders than arguments, string.Format throws FormatException.
                int iType1 = data.readByte();
                int id = data.readInt();
                int iTmpArgCount = data.readByte();
                string sTmpMsg = ConfigData.GetStaticText(id.ToString());

                string[] args = new string[iTmpArgCount];

                for (int i = 0; i < iTmpArgCount; ++i)
                {
                    int iArgType = data.readByte();
                    int iArgValue = data.readInt();

                    args[i] = iArgType == 0 ?
                        iArgValue.ToString() : ConfigData.GetStaticText(iArgValue.ToString());
                }

                sTmpMsg = string.Format(sTmpMsg, args);

                MsgBoxPanel.GetInst().ShowInfo(sTmpMsg, null, iType1);
                break;
            case SHUT_DOWN_BY_SERVER:
                // HandleExit runs from the box's callback rather than at once.
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("15004"), new MsgBoxPanel.MsgCallback(() =>
                    {
                        ApplicationEntry.HandleExit();
                    }), 1);
                break;
            case HAS_PLAYER_NAME:

                break;
            case ANTI_MESSAGEBOX:
                MsgBoxPanel.MsgCallback func;
                // Two chained boxes of the same type. The first is formatted with the hour value,
                // and its callback shows the second, formatted with the hour and time values.
                int iType2 = data.readByte();
                int iTmpId1 = data.readInt();
                int iTmpId2 = data.readInt();
                int iTmpHour = data.readInt();
                int iTmpTime = data.readInt();
                func = new MsgBoxPanel.MsgCallback(()=>
                    {
                        MsgBoxPanel.GetInst().ShowInfo(string.Format(ConfigData.GetStaticText(iTmpId2.ToString()), iTmpHour, iTmpTime), null, iType2);
                    });
                MsgBoxPanel.GetInst().ShowInfo(string.Format(ConfigData.GetStaticText(iTmpId1.ToString()), iTmpHour), func, iType2);
                // Applied right after the first box is shown.
                MsgBoxPanel.GetInst().SetMsgTetLength(950);
                break;
            case PASSWORD_WRONG:
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText("15002"), null, 2);
                break;
            case FORCE_LOGOUT:
                // Unlike the other subtypes, the text id here is read as an int and used directly
                // as the lookup key.
                int iType3 = data.readInt();
                MsgBoxPanel.GetInst().ShowInfo(ConfigData.GetStaticText(iType3.ToString()), new MsgBoxPanel.MsgCallback(() =>
                    {
                        ApplicationEntry.HandleExit();
                    }), 1);
                break;

            case RECOREDOG_SYNC:
                bool Result = data.readBoolean();
                
                break;

            default :
                break;
        }            
    }          
}
