/// <summary>
/// Whether a link is built as a track (road) that vehicles drive on. BuildTrack is the hint bridges' name for Track.
/// </summary>
public enum BuildTrackMode
{
    NonTrack = 0,
    Track = 1,

    BuildTrack = Track,
}
