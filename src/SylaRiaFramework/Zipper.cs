/*
 * Reassembles a download split into numbered part files and unpacks the result into the persistent
 * folder.
 */
using System.IO;
using System.IO.Compression;
using UnityEngine;

namespace SylaRiaFramework
{
    public static class Zipper
    {
        /// <summary>
        /// Joins prefix_1.downloadfile … prefix_count.downloadfile into prefix.zip, then unpacks
        /// prefix.zip into persistentDataPath/(last part of prefix).
        /// </summary>
        public static void UnZip(string prefix, int count)
        {
            bool whole = count > 0;
            for (int i = 1; whole && i <= count; i++)
            {
                // A missing part skips the join, as does a count of 0 or less, but a prefix.zip
                // left from an earlier join is still unpacked below.
                if (File.Exists(prefix + "_" + i + ".downloadfile")) continue;
                Debug.Log(prefix + "_" + i + ".downloadfile missing");
                whole = false;
            }
            if (whole)
            {
                using (FileStream zip = File.Create(prefix + ".zip"))
                {
                    for (int i = 1; i <= count; i++) zip.Write(File.ReadAllBytes(prefix + "_" + i + ".downloadfile"));
                }
            }
            if (File.Exists(prefix + ".zip"))
            {
                // For example, the prefix dl/data unpacks to persistentDataPath/data, overwriting
                // any files already there.
                ZipFile.ExtractToDirectory(prefix + ".zip", Application.persistentDataPath + "/" + Path.GetFileName(prefix), true);
            }
        }
    }
}
