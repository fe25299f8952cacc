using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Reflection;
using TORTEZA.SysMessagingItems;

namespace MailExaminer.Tests.Writers
{
    internal static class Helpers
    {
        /// <summary>A mail as the reader hands it on: its fields and its EML file.</summary>
        internal static Mail NewMail(string p_strSubject, string p_strBody, string p_strDir, params Attachment[] p_arrAttachments)
        {
            string l_strEml = Path.Combine(p_strDir, Guid.NewGuid().ToString("N") + ".eml");
            File.WriteAllText(l_strEml, "From: Ann <ann@example.com>\r\nTo: bob@example.com\r\nSubject: " + p_strSubject +
                "\r\nDate: Mon, 7 Dec 2026 10:00:00 +0000\r\nContent-Type: text/plain\r\n\r\n" + p_strBody + "\r\n");
            return new Mail
            {
                m_objIPMClassType = IPMClassType.Email, Subject = p_strSubject, Body = p_strBody, SenderName = "Ann",
                SenderEmailAddress = "ann@example.com", To = "bob@example.com", m_strEMLFilePath = l_strEml,
                m_objMail_ID = new MailID("reader", "box", "1", Guid.NewGuid().ToString("N")), Attachments = new ArrayList(p_arrAttachments)
            };
        }

        /// <summary>Sets an appSettings value in this process's configuration file, as the start's would hold it.</summary>
        internal static void SetAppSetting(string p_strKey, string p_strValue)
        {
            Configuration l_objConfig = ConfigurationManager.OpenMappedExeConfiguration(
                new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile }, ConfigurationUserLevel.None);
            l_objConfig.AppSettings.Settings.Remove(p_strKey);
            l_objConfig.AppSettings.Settings.Add(p_strKey, p_strValue);
            l_objConfig.Save();
            ConfigurationManager.RefreshSection("appSettings");
            // Mono's RefreshSection does nothing: its cached configuration is dropped instead.
            object l_objSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);
            l_objSystem?.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(l_objSystem, null);
        }
    }
}
