/*
 * Packs a directory tree into one binary file and unpacks such a file back into a directory. The
 * format is an int32 file count, then for each file an int32 name length, the ASCII name, an int32
 * content length and the content; BinaryWriter writes the ints little-endian. Names are taken
 * relative to the source directory's parent, so they start with the source directory's own name,
 * and separators are stored as backticks. Both directions hold the whole archive in memory. Unpack
 * rejects any entry that resolves outside the output directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace JaltaBex.Shared.Bl
{
    public static class Bundler
    {
        public static void Pack(string sourceDirectory, string outputFile)
        {
            if (sourceDirectory == null) throw new ArgumentNullException(nameof(sourceDirectory));
            if (outputFile == null) throw new ArgumentNullException(nameof(outputFile));

            if (!Directory.Exists(sourceDirectory))
            {
                throw new System.IO.DirectoryNotFoundException("Source " + sourceDirectory + " directory not exists");
            }

            // After the null check this still rejects "", which Path and File calls cannot use.
            if (string.IsNullOrEmpty(outputFile))
            {
                throw new ArgumentException("Outputfile is null or empty");
            }

            // With source /data/assets, the file /data/assets/img/a.png is stored as
            // "assets`img`a.png".
            byte[] bytes = PackFilesToByteArray(GetDirectoryFiles(new DirectoryInfo(sourceDirectory)), Directory.GetParent(sourceDirectory).FullName);
            string outputDir = Path.GetDirectoryName(outputFile);
            // GetDirectoryName gives an empty string for a bare file name, and the file is then
            // written relative to the current directory.
            if (!string.IsNullOrEmpty(outputDir) && !Directory.Exists(outputDir))
            {
                Directory.CreateDirectory(outputDir);
            }

            File.WriteAllBytes(outputFile, bytes);
        }

        private static byte[] PackFilesToByteArray(IEnumerable<FileInfo> files, string rootDirectory)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(files.Count());
                    foreach (FileInfo file in files)
                    {
                        // Trimming the separator and adding 1 skips exactly one separator after
                        // the root; with root "/data", length 5 plus 1 starts the name at
                        // "assets".
                        string name = file.FullName.Substring(rootDirectory.TrimEnd(Path.DirectorySeparatorChar).Length + 1).Replace(Path.DirectorySeparatorChar, '`');
                        byte[] nameBytes = Encoding.ASCII.GetBytes(name);
                        writer.Write(nameBytes.Length);
                        writer.Write(nameBytes);
                        // The length fits in an int because GetDirectoryFiles rejects larger
                        // files.
                        writer.Write((int) file.Length);
                        writer.Write(File.ReadAllBytes(file.FullName));
                    }
                    return stream.ToArray();
                }
            }
        }

        private static IList<FileInfo> GetDirectoryFiles(DirectoryInfo sourceDirectory)
        {
            List<FileInfo> result = new List<FileInfo>();
            foreach (FileInfo file in sourceDirectory.GetFiles())
            {
                // Any char above 0x7F is refused so that ASCII encoding keeps the name intact. The
                // whole path is checked, so parent directories must be ASCII as well.
                if (file.FullName.Any(x => x > 0x7F))
                {
                    throw new Exception(file.FullName + " contains invalid characters");
                }

                // The length is written as an int32, so files past int.MaxValue bytes cannot be
                // stored.
                if (file.Length > int.MaxValue)
                {
                    throw new NotSupportedException("Files with size more than 1.7GB is not supported");
                }

                result.Add(file);
            }

            // A directory's own files are listed before those of its subdirectories, depth first.
            foreach (DirectoryInfo directory in sourceDirectory.GetDirectories())
            {
                result.AddRange(GetDirectoryFiles(directory));
            }

            return result;
        }

        public static void Unpack(string sourceFile, string outputDirectory)
        {
            if (sourceFile == null) throw new ArgumentNullException(nameof(sourceFile));
            if (outputDirectory == null) throw new ArgumentNullException(nameof(outputDirectory));

            if (!File.Exists(sourceFile))
            {
                throw new FileNotFoundException("Source file " + sourceFile + " not found");
            }

            if (!Directory.Exists(outputDirectory))
            {
                Directory.CreateDirectory(outputDirectory);
            }

            // A trailing separator is added so that the prefix check below cannot match a sibling;
            // "/out" would otherwise accept "/out2/x".
            string outputRoot = Path.GetFullPath(outputDirectory);
            if (!outputRoot.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                outputRoot += Path.DirectorySeparatorChar;
            }

            using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(sourceFile)))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    int count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        int nameLenght = reader.ReadInt32();
                        byte[] nameBytes = reader.ReadBytes(nameLenght);
                        string subPath = Encoding.ASCII.GetString(nameBytes).Replace('`', Path.DirectorySeparatorChar);

                        int fileLenght = reader.ReadInt32();
                        byte[] fileBytes = reader.ReadBytes(fileLenght);
                        // GetFullPath resolves ".." segments before the check, so an entry "..`x"
                        // becomes a path beside outputRoot and is rejected. The comparison ignores
                        // case.
                        string filePath = Path.GetFullPath(Path.Combine(outputRoot, subPath));
                        if (!filePath.StartsWith(outputRoot, StringComparison.OrdinalIgnoreCase))
                        {
                            throw new InvalidDataException("Entry " + subPath + " is outside of the output directory");
                        }
                        string directoryPath = Path.GetDirectoryName(filePath);
                        if (!Directory.Exists(directoryPath))
                        {
                            Directory.CreateDirectory(directoryPath);
                        }

                        // An existing file at the same path is overwritten.
                        File.WriteAllBytes(filePath, fileBytes);
                    }
                }
            }
        }
    }
}
