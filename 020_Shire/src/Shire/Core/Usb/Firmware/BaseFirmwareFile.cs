/*
 * Base for firmware file readers: Parse fills Header and Rows from the file at path and reports
 * progress through parseProgress.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using System.Reactive.Subjects;

namespace Shire.Core.Usb.Firmware
{
    public abstract class BaseFirmwareFile
    {
        protected string path;

        protected Subject<float> parseProgress = new Subject<float>();

        public abstract Task<bool> Parse();

        public FileHeader Header { get; protected set; }

        public IObservable<float> ParseProgress => parseProgress;

        /// <summary>
        /// Starts as an empty list, so code reading Rows before Parse gets no rows rather than
        /// null.
        /// </summary>
        public List<Row> Rows { get; protected set; } = new List<Row>();
    }
}
