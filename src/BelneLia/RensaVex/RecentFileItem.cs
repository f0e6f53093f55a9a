/*
 * Immutable record for one recent-file entry that holds the path, an icon, the file name part and,
 * when the file exists, its last access time. All values are fixed in the constructor.
 */
using System;
using System.Windows.Media;
using System.IO;


namespace BelneLia.RensaVex
{
    public class RecentFileItem
    {
        public RecentFileItem(string filePath, ImageSource fileIcon)
        {
            // filePath is checked before fileIcon, so when both are null the filePath exception is
            // the one thrown.
            if (filePath == null)
                throw new ArgumentNullException("filePath");

            _filePath = filePath;

            if (fileIcon == null)
                throw new ArgumentNullException("fileIcon");

            _fileIcon = fileIcon;

            // For an empty or whitespace path, FileName stays null and ModifiedTime stays null.
            if (!string.IsNullOrWhiteSpace(this.FilePath))
            {
                _fileName = Path.GetFileName(this.FilePath);

                if (File.Exists(this.FilePath))
                {
                    // The value is the last access time, not the last write time. A file missing
                    // at construction leaves ModifiedTime null.
                    _modifiedTime = File.GetLastAccessTime(this.FilePath);
                }
            }
        }

        public string FilePath { get { return _filePath; } }
        public ImageSource FileIcon { get { return _fileIcon; } }
        public string FileName { get { return _fileName; } }
        public DateTime? ModifiedTime
        {
            get { return _modifiedTime; }
        }

        private string _filePath;
        private ImageSource _fileIcon;
        private string _fileName;
        private DateTime? _modifiedTime;
    }
}
