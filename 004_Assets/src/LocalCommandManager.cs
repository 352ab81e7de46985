/*
 * Stores queued commands on disk as JSON Lines, one serialized CommandData per line, in a main
 * file and a temp file under <rootPath>/CommandBulk/. AddCommand appends to either file,
 * TempToMain appends the whole temp file to the main one, and GetCommandBulk reads the main file
 * back line by line. The Clear methods empty a file without deleting it. TempToMain leaves the
 * temp file as it is, so ClearTemp is a separate call.
 */
using System.Collections.Generic;
using System.IO;
using JaltaBex.Shared.Dto.Commands;
using UnityEngine;

public class LocalCommandManager
{
    private const string DIRECTORY = "CommandBulk";

    private const string FILE_NAME = "command_bulk.etgd";
    private const string TEMP_FILE_NAME = "command_bulk_temp.etgd";

    private string _directoryPath;
    private string _filePath;
    private string _tempFilePath;
    private LocalManager _localManager;

    public LocalCommandManager(LocalManager localManager)
    {
        _localManager = localManager;

        _directoryPath = _localManager.rootPath + _localManager.separator + DIRECTORY + _localManager.separator;

        _filePath = _directoryPath + FILE_NAME;
        _tempFilePath = _directoryPath + TEMP_FILE_NAME;
    }

    /// <summary>
    /// Returns null when the main file is missing, otherwise a list that may be empty. Lines that
    /// fail to parse are logged and skipped, and lines that parse to null are dropped.
    /// </summary>
    public List<CommandData> GetCommandBulk()
    {
        List<CommandData> commandData = null;

        if (File.Exists(_filePath))
        {
            StreamReader sr = File.OpenText(_filePath);
            commandData = new List<CommandData>();
            string input;
            while ((input = sr.ReadLine()) != null)
            {
                try
                {
                    CommandData command = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandData>(input);
                    if (command != null)
                    {
                        commandData.Add(command);
                    }
                }
                catch
                {
                    Debug.LogError($"GetCommandBulk DeserializeObject failed: {input}");
                }
            }

            sr.Close();
            sr.Dispose();
        }

        return commandData;
    }

    public void AddCommand(CommandData command, bool isTemp = false)
    {
        string currentFileName;
        if (isTemp)
        {
            currentFileName = TEMP_FILE_NAME;
        }
        else
        {
            currentFileName = FILE_NAME;
        }

        _localManager.CheckPathFile(_directoryPath, currentFileName, true);

        string currentFilePath = _directoryPath + currentFileName;

        string serialized = Newtonsoft.Json.JsonConvert.SerializeObject(command);

        // Each call appends exactly one line, so commands are read back in the order they were
        // added.
        var writer = File.AppendText(currentFilePath);
        writer.WriteLine(serialized);
        writer.Close();
        writer.Dispose();
    }

    public void TempToMain()
    {
        // The check on the main file is passed true and must also return true. Without a temp file
        // nothing is copied.
        if (_localManager.CheckPathFile(_directoryPath, TEMP_FILE_NAME) && _localManager.CheckPathFile(_directoryPath, FILE_NAME, true))
        {
            StreamReader sr = File.OpenText(_tempFilePath);
            string data = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();

            StreamWriter sw = File.AppendText(_filePath);
            // The temp text already ends in a newline written by AddCommand, so WriteLine adds one
            // blank line. When read back, that blank line adds no command.
            sw.WriteLine(data);
            sw.Close();
            sw.Dispose();
        }
    }
    
    public void ClearMain()
    {
        if (_localManager.CheckPathFile(_directoryPath, FILE_NAME))
        {
            // CreateText truncates the existing file to zero length.
            StreamWriter writer = File.CreateText(_filePath);
            writer.Write("");
            writer.Close();
            writer.Dispose();
        }
    }

    public void ClearTemp()
    {
        if (_localManager.CheckPathFile(_directoryPath, TEMP_FILE_NAME))
        {
            StreamWriter writer = File.CreateText(_tempFilePath);
            writer.Write("");
            writer.Close();
            writer.Dispose();
        }
    }
}
