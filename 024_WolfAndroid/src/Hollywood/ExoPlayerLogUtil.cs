/*
 * Turns ExoPlayer objects (decoder counters, formats, media period ids, load events, data specs
 * and load data) into readable text for logging, and formats numbers and byte counts for display.
 * The load-event and load-data formatters nest the data-spec and format strings, with tabs and
 * newlines, into one multi-line entry. A null argument gives back a short "null" text instead of
 * throwing. BuildTrackName builds a track label from small private pieces, each of which returns
 * an empty string when its field is unset, and then joins only the non-empty pieces.
 */
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Decoder;
using Com.Google.Android.Exoplayer2.Source;
using Com.Google.Android.Exoplayer2.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Com.Google.Android.Exoplayer2.Upstream;

namespace Wolf.Android.Hollywood;

/// <summary>
/// ExoPlayer中log工具方法
/// </summary>
public static class ExoPlayerLogUtil {
    public static string GetDecoderCountersStr(DecoderCounters counters) {
        if (counters == null) {
            return "null";
        }
        return string.Format(
            "decoderInitCount: {0}, "
            + "decoderReleaseCount: {1}, "
            + "droppedBufferCount: {2}, "
            + "droppedToKeyframeCount: {3}, "
            + "inputBufferCount: {4}, "
            + "maxConsecutiveDroppedBufferCount: {5}, "
            + "renderedOutputBufferCount: {6}, "
            + "skippedInputBufferCount: {7}, "
            + "skippedOutputBufferCount: {8}",
            counters.DecoderInitCount,
            counters.DecoderReleaseCount,
            counters.DroppedBufferCount,
            counters.DroppedToKeyframeCount,
            counters.InputBufferCount,
            counters.MaxConsecutiveDroppedBufferCount,
            counters.RenderedOutputBufferCount,
            counters.SkippedInputBufferCount,
            counters.SkippedOutputBufferCount);
    }

    /// <summary>
    /// The two leading tabs indent the result so that it lines up when GetMediaLoadDataStr places
    /// it on its own line.
    /// </summary>
    public static string GetFormatStr(Format? format) {
        if (format == null) {
            return "null";
        }
        return string.Format(
            "\t\t{0}:\t({1}x{2})@{3}fps, bitrate: {4}, codecs: {5}, channels: {6}, sampleRate: {7}" + "",
            format.Id,
            format.Width,
            format.Height,
            format.FrameRate,
            format.Bitrate,
            format.Codecs,
            format.ChannelCount,
            format.SampleRate);
    }

    public static string GetMediaPeriodIdStr(MediaSourceMediaPeriodId? mediaPeriodId, Com.Google.Android.Exoplayer2.Timeline? timeline) {
        if (mediaPeriodId == null) {
            return "mediaPeriodId: null";
        }
        if (timeline == null) {
            return "timeline: null";
        }
        // When the timeline is empty, no lookup is made and -1 is printed as the period index.
        int periodIndex = -1;
        if (!timeline.IsEmpty) {
            periodIndex = timeline.GetIndexOfPeriod(mediaPeriodId.PeriodUid);
        }
        return string.Format(
                "mediaPeriodId: (periodIndex: {0}, windowSequenceNumber: {1})",
                periodIndex,
                mediaPeriodId.WindowSequenceNumber
        );
    }

    public static string GetLoadEventInfoStr(LoadEventInfo? loadEventInfo) {
        if (loadEventInfo == null) {
            return "loadEventInfo: null";
        }
        var sb = new StringBuilder();
        sb.AppendLine("\t\tResponse headers:");
        // Each header value is cast to a list, and only its first element is printed, so any
        // repeated values for a header are left out.
        foreach (DictionaryEntry item in loadEventInfo.ResponseHeaders) {
            sb.AppendLine(string.Format("\t\t\t{0}: {1}", item.Key, ((IList)item.Value!)[0]));
        }
        // The data-spec text and the header block built above are nested into this string, so one
        // load event becomes several indented lines.
        return string.Format(
            "loadEventInfo: (bytesLoaded: {0}, elapsedRealtimeMs: {1}, loadDurationMs: {2},\n" +
            "\t\t{3},\n" +
            "\t\t{4}\n" +
            "\t\t{5})",
            loadEventInfo.BytesLoaded,
            loadEventInfo.ElapsedRealtimeMs,
            loadEventInfo.LoadDurationMs,
            GetDataSpecStr(loadEventInfo.DataSpec),
            loadEventInfo.Uri, sb);
    }

    public static string GetDataSpecStr(DataSpec? dataSpec) {
        if (dataSpec == null) {
            return "dataSpec: null";
        }
        return string.Format(
            "dataSpec: (uriPositionOffset: {0}, position: {1}, flags: {2}, key: {3}, " +
            "length: {4}, position: {5})",
            dataSpec.UriPositionOffset,
            dataSpec.Position,
            dataSpec.Flags,
            dataSpec.Key,
            dataSpec.Length,
            dataSpec.Position);
    }

    public static string GetMediaLoadDataStr(MediaLoadData? mediaLoadData) {
        if (mediaLoadData == null) {
            return "mediaLoadData: null";
        }
        // The track format goes between newlines because GetFormatStr starts with its own tab
        // indent.
        return string.Format(
            "mediaLoadData: (" +
            "dataType: {0}, " +
            "mediaStartTimeMs: {1}, " +
            "mediaEndTimeMs: {2}, " +
            "trackType: {3}, " +
            "trackSelectionReason: {4}, " +
            "trackFormat: (\n{5}\n" +
            "))",
            mediaLoadData.DataType,
            mediaLoadData.MediaStartTimeMs,
            mediaLoadData.MediaEndTimeMs,
            mediaLoadData.TrackType,
            mediaLoadData.TrackSelectionReason,
            GetFormatStr(mediaLoadData.TrackFormat));
    }

    /// <summary>
    /// A precision of 1 or less gives one decimal place, 2 gives two, and anything higher is capped
    /// at three; for example 3.14159 with precision 2 gives "3.14".
    /// </summary>
    public static string GetFormattedDouble(double value, int precision) {
        var format = new global::Android.Icu.Text.DecimalFormat("#0." + (precision <= 1 ? "0" : precision == 2 ? "00" : "000"));
        return format.Format(value);
    }

    public static string GetHumanReadableByteCount(long bytes, bool si) {
        return GetHumanReadableByteCount(bytes, si, false);
    }

    /// <summary>
    /// Picks the largest power of the unit that fits, so 1536 with si false gives exp 1, prefix
    /// "Ki" and "1.5 KiB", while 1500 with si true gives "1.5 kB". Values below the unit, negatives
    /// included, are printed as whole numbers with no prefix.
    /// </summary>
    public static string GetHumanReadableByteCount(long bytes, bool si, bool isBits) {
        var unit = si ? 1000 : 1024;
        if (bytes < unit) {
            return $"{bytes} {(isBits ? "b" : "B")}";
        }
        // Flooring the log ratio gives the prefix index; the largest long value still gives at
        // most 6, which maps to "E".
        int exp = (int)(Math.Log(bytes) / Math.Log(unit));
        string pre = (si ? "kMGTPE" : "KMGTPE")[exp - 1] + (si ? "" : "i");
        var bUnit = isBits ? "b" : "B";
        return $"{bytes / Math.Pow(unit, exp):F1} {pre}{bUnit}";
    }

    /// <summary>
    /// Video tracks lead with resolution, audio tracks with language and channel/sample-rate
    /// details, and other tracks with language; bitrate, id and MIME type follow in every case.
    /// </summary>
    public static string BuildTrackName(Format format) {
        string trackName;
        if (MimeTypes.IsVideo(format.SampleMimeType)) {
            trackName = JoinWithSeparator(BuildResolutionString(format),
                BuildBitrateString(format), BuildTrackIdString(format), BuildSampleMimeTypeString(format));
        } else if (MimeTypes.IsAudio(format.SampleMimeType)) {
            trackName = JoinWithSeparator(BuildLanguageString(format),
                BuildAudioPropertyString(format), BuildBitrateString(format), BuildTrackIdString(format),
                BuildSampleMimeTypeString(format));
        } else {
            trackName = JoinWithSeparator(BuildLanguageString(format),
                BuildBitrateString(format), BuildTrackIdString(format), BuildSampleMimeTypeString(format));
        }
        // If every piece was empty, the joined text is empty and "unknown" is returned instead.
        return trackName.Length == 0 ?
            "unknown"
            : trackName;
    }

    /// <summary>
    /// Skips empty pieces so no stray separators appear; ("", "2.5Mbit", "id:1") gives "2.5Mbit,
    /// id:1".
    /// </summary>
    private static string JoinWithSeparator(params string[] strs) {
        return strs.Aggregate((first, second) => first.Length == 0 ? second :
                second.Length == 0 ? first : first + ", " + second);
    }

    private static string BuildAudioPropertyString(Format? format) {
        // Both the channel count and the sample rate must be set, or the piece is left empty.
        return format == null || format.ChannelCount == Format.NoValue
                || format.SampleRate == Format.NoValue ? ""
                : string.Format("{0}ch, {1}Hz", format.ChannelCount, format.SampleRate);
    }

    private static string BuildBitrateString(Format? format) {
        // The bitrate is divided by one million, so 2500000 gives "2.5Mbit"; the invariant culture
        // keeps the decimal point a dot in every locale.
        return format!=null && format.Bitrate != Format.NoValue ?
            string.Format(CultureInfo.InvariantCulture, "{0}Mbit", format.Bitrate / 1000000f)
                : "";
    }

    private static string BuildLanguageString(Format? format) {
        // The "und" language code is treated the same as having no language.
        return string.IsNullOrEmpty(format?.Language) || "und".Equals(format!.Language)
                ? "" : format.Language;
    }

    private static string BuildResolutionString(Format? format) {
        return format == null || format.Width == Format.NoValue || format.Height == Format.NoValue
            ? ""
            : string.Format("{0}x{1}", format.Width, format.Height);
    }

    private static string BuildTrackIdString(Format? format) {
        return format?.Id == null ? "" : "id:" + format.Id;
    }

    private static string BuildSampleMimeTypeString(Format? format) {
        return format?.SampleMimeType == null ? "" : format.SampleMimeType;
    }
}
