namespace CommerceModule;

// Marker type of the UI text resources (SharedRes.resx) that IStringLocalizer<SharedRes> reads.
public class SharedRes
{
}
