/*
 * InitRepository stores the path, runs the subclass ReadFile, then keeps the file open for reading
 * until disposal. Cryptographic, IO and XML failures during loading become DbFileException; other
 * exceptions are rethrown unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml;

namespace RALRANOR_3RW.Data
{
  public abstract class Repository : IDisposable
  {
    protected string DbFilePath { get; private set; }

    private FileStream fs;

    protected abstract void ReadFile();

    /// <summary>
    /// FileShare.Read lets others read but not write while open; a second call keeps the existing
    /// stream.
    /// </summary>
    protected void LockFile()
    {
      if (File.Exists(DbFilePath) && fs == null)
        fs = File.Open(DbFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
    }

    protected void UnlockFile()
    {
      if (fs != null)
      {
        fs.Close();
        fs = null;
      }
    }

    protected void InitRepository(string filePath)
    {
      DbFilePath = filePath;
      try
      { ReadFile(); }
      catch (Exception ex)
      {
        if (ex is CryptographicException || ex is IOException || ex is XmlException)
          throw new DbFileException(string.Empty, false, DbFilePath, ex);
        else
          throw;
      }
      LockFile();
    }

    /// <summary>
    /// DbFilePath is used as a manifest resource name; the iterator opens the stream on first
    /// enumeration and closes it when enumeration ends.
    /// </summary>
    protected IEnumerable<string> ReadLinesFromResourceStream()
    {
      using (var resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(DbFilePath))
      using (var reader = new StreamReader(resourceStream))
      {
        string line;
        while ((line = reader.ReadLine()) != null)
          yield return line;
      }
    }

    #region IDisposable
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (fs != null)
        {
          fs.Close();
          fs = null;
        }
      }
    }
    #endregion
  }
}
