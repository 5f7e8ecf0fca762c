/*
 * Enumerates the two answer kinds, MultiSelect and Text, numbered from zero.
 */
namespace BribeVo
{
    public enum AnswerType{        
        MultiSelect,
        Text
    }
}
