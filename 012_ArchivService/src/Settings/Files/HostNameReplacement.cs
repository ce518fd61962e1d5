/*
 * Points an automatic job at a new host: it sets Host and, for export job types that carry a UNC
 * file path, swaps the machine name in that path when it names a drive-letter share such as x$.
 * AdjustUncPath applies the rewrite only when IsLocalUncPath matches, and
 * ReplaceMachineNameInUncPath rebuilds the path.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Files
{
    public static class HostNameReplacement
    {
        /// <summary>
        /// IsMatch is unanchored, so the pattern may match anywhere in the string: two backslashes,
        /// any text, then a single letter and a dollar sign between backslashes.
        /// </summary>
        private const string LOCAL_UNC_PATH_REGEX =
            @"\\\\.*\\[a-zA-Z]\$\\.*"; // something like \\hostname\x$\automatic\output\file.htm

        public static void AdaptAutomaticJobToLocalMachine(IAutomaticJob automaticJob, string newHostName)
        {
            automaticJob.Host = newHostName;

            // The type checks are separate ifs rather than else-if, so every type the job matches
            // is handled.
            var binaryExportJob = automaticJob as AutomaticBinaryExportJob;
            if (binaryExportJob != null)
            {
                binaryExportJob.UNCFilePath = AdjustUncPath(binaryExportJob.UNCFilePath, newHostName);
            }

            var pdfJob = automaticJob as AutomaticPdfExportJobBase;
            if (pdfJob != null)
            {
                pdfJob.UNCFilePath = AdjustUncPath(pdfJob.UNCFilePath, newHostName);
            }

            var excelJob = automaticJob as AutomaticExcelExportJob;
            if (excelJob != null)
            {
                excelJob.UNCFilePath = AdjustUncPath(excelJob.UNCFilePath, newHostName);
            }

            var certificationJob = automaticJob as AutomaticCertificationExportJob;
            if (certificationJob != null)
            {
                certificationJob.UncFilePath = AdjustUncPath(certificationJob.UncFilePath, newHostName);
            }
        }

        internal static bool IsLocalUncPath(string uncPath)
        {
            var regex = new Regex(LOCAL_UNC_PATH_REGEX);
            return regex.IsMatch(uncPath);
        }

        internal static string ReplaceMachineNameInUncPath(string newMachineName, string uncPath)
        {
            // Uri drops the host and AbsolutePath keeps the rest, so \\old\d$\out\a.htm with new
            // becomes \\new\d$\out\a.htm once it is unescaped and its slashes are turned back into
            // backslashes.
            var uri = new Uri(uncPath);
            return string.Format(CultureInfo.InvariantCulture, @"\\{0}{1}",
                newMachineName, Uri.UnescapeDataString(uri.AbsolutePath).Replace('/', '\\'));
        }

        private static string AdjustUncPath(string uncPath, string newHostName)
        {
            if (IsLocalUncPath(uncPath))
            {
                return ReplaceMachineNameInUncPath(newHostName, uncPath);
            }

            return uncPath;
        }
    }
}
