using System;
using System.Windows;

namespace BelneLia.RensaVex.Modules.HysysApplication
{
    /// <summary>
    /// Class that holds the size for a specific HysysUI composite.
    /// </summary>
    public class HysysFormContentSizeCache : IEquatable<HysysFormContentSizeCache>
    {
        /// <summary>
        /// Gets or sets a string holding the View part of the DocCapString
        /// </summary>
        public string View { get; set; }

        /// <summary>
        /// Gets or sets a string holding the ODF part of the DocCapString
        /// </summary>
        public string ODF { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="Size"/> object providing the size of the document.
        /// </summary>
        public Size Size { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="Double"/> providing the level of zoom
        /// applied to the document.
        /// </summary>
        public double Zoom { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="Point"/> object providing the location of the
        /// document.
        /// </summary>
        public Point Location { get; set; }

        #region Implementation of IEquatable
        /// <summary>
        /// Determines if the cache has the same view and ODF values
        /// </summary>
        /// <param name="other">Other cache</param>
        /// <returns>True if both have the same View and ODF</returns>
        public bool Equals(HysysFormContentSizeCache other)
        {
            // Only View and ODF take part in equality, so two caches for the same view and ODF
            // match even when Size, Zoom or Location differ. A null other is not checked and
            // throws a NullReferenceException here. Two null View values compare equal, since
            // string equality with == treats two nulls as equal.
            return this.View == other.View && this.ODF == other.ODF;
        }
        #endregion
    }
}
