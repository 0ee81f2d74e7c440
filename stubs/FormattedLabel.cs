// Stand-in for FormattedLabel, a label component from a community script (not served by any
// registry): the scripts only declare a field of it, so it has no members.
public class FormattedLabel
{
}
