using System;
using System.Windows.Forms;
using AxCVClientControlLib;
using TordeNia.Enums;
using TordeNia.Models;

namespace TordeNia
{
    public partial class SalientApiWrapper
    {
        /// <summary>
        /// Logs the server's control in with the model's host, user name and password, and sets
        /// IsConnected from the server's answer.
        /// </summary>
        public ResultCode TestLogin(ServerModel server)
        {
            VelneNor.Log.Info("Start SalientApiWrapper.TestLogin(...). HostOrIP = " + server.HostOrIP);
            ResultCode result = ResultCode.ResultCode_Failure;
            try
            {
                bool connected;
                server.Ccvserver.Server = server.HostOrIP;
                server.Ccvserver.UserName = server.UserName;
                server.Ccvserver.Password = server.Password;
                server.Ccvserver.Connect();
                server.Ccvserver.IsServerConnected(out connected);
                server.IsConnected = connected;
                if (connected)
                {
                    result = ResultCode.ResultCode_Success;
                    try
                    {
                        server.Ccvserver.OnConnectionLost -= server.lostConnection;
                        server.Ccvserver.OnConnectionLost += server.lostConnection;
                    }
                    catch (Exception exc)
                    {
                        // The login stands even when the runtime can't route the control's events.
                        VelneNor.WriteToLog(exc);
                    }
                }
            }
            catch (Exception exc)
            {
                server.IsConnected = false;
                VelneNor.WriteToLog(exc);
            }

            VelneNor.Log.Info("Finish SalientApiWrapper.TestLogin(...). Result = " + result);
            return result;
        }

        /// <summary>
        /// Puts the video control into the picture box, on that box's thread.
        /// </summary>
        private void setControl(AxCVVideo axCVVideo, IntPtr videoPictureBoxHandle)
        {
            Control pictureBox = Control.FromHandle(videoPictureBoxHandle);
            if (pictureBox.InvokeRequired)
            {
                pictureBox.Invoke(new controlDelegate(setControl), axCVVideo, videoPictureBoxHandle);
                return;
            }

            axCVVideo.Dock = DockStyle.Fill;
            pictureBox.Controls.Add(axCVVideo);
        }
    }
}
