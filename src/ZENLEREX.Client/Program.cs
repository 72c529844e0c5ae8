/*
 * Starts the client by opening the back-end service on the data file named by the DataFile app
 * setting, resolved against the program directory, then setting the current user from UserCode and
 * running the customer bottle list window.
 */
using System;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using ZENLEREX.Client.BM;
using ZENLEREX.WebService;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            //连接后台，设置当前用户
            StaticVariable.sZENLEREXWebService = new ZENLEREXWebService(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["DataFile"]));
            StaticVariable.UserCode = ConfigurationManager.AppSettings["UserCode"];
            Application.Run(new BM_CusBottleList());
        }
    }
}
