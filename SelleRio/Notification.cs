/*
 * Sends the notification text to a machine through NET SEND, stripping quotes from the machine
 * name so it stays one quoted argument.
 */
using System;
using System.Diagnostics;
using ElroVo;

namespace SelleRio
{
    class Notification
    {
        public static void SendNotification(string strMac)
        {
            //Call the message from SQL

            string strMsg = UpdateStatements.GetUserNotification();

           
            System.Diagnostics.Process net = new System.Diagnostics.Process();

            net.StartInfo.FileName = "NET.EXE";

            net.StartInfo.Arguments = "SEND \"" + (strMac ?? "").Replace("\"", "") + "\" " + strMsg;
            net.Start();

        }
    }
}
