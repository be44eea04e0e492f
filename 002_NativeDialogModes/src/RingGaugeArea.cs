/// <summary>
/// Ring gauge result areas numbered from 1, so a zero value matches no member.
/// </summary>
public enum RingGaugeArea
{
    PERFECT             = 1,

    GOOD                = 2,
    
    BAD                 = 3,

    MISS                = 4
}
