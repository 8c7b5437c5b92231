/*
 * Keyword bit flags, each a distinct bit, so several combine with bitwise OR; for example, Consume
 * | Retain equals 5.
 */
using System;

[Flags]
public enum KeywordFlags
{
    None = 0,
    Consume = 1 << 0,
    Liquefy = 1 << 1,
    Retain = 1 << 2,
    Sealing = 1 << 3,
    Moment = 1 << 4,
    Created = 1 << 5,
    Unplayable = 1 << 6,
    Starter = 1 << 7,
    Kicker = 1 << 8,
}
