/*
 * Builds per-scheme lookup tables for a quoted-printable style encoder. The tables are a 256-bit
 * set of bytes that may be written literally, plus optional one-to-one byte substitutions for
 * encoding and their reverse for decoding. The static constructor fills two shared instances:
 * Default, with a line length of 76, and RFC2047, with no line length, one extra exception and a
 * single substitution. Each constructor step edits the same bit table in turn, so a later step
 * overrides an earlier one for the same byte.
 */
#region Using directives

using System;

using JalmeTro.Mail.Algorithms;
using JalmeTro.Testing;

#endregion

#region Namespace JalmeTro.Mail.MIME

namespace JalmeTro.Mail.MIME {
    public class QPRules {
        /// <summary>
        /// Both shared instances use escape byte 61 and the literal range 32 through 126. They
        /// differ only in line length, in byte 63 being an exception for RFC2047, and in the
        /// RFC2047 substitution.
        /// </summary>
        static QPRules() {

            int equals = 61;
            int lineLength = 76;
            BytePair[] literals = new BytePair[] {
                new BytePair(32, 126)
            };
            BytePair[] exceptions = new BytePair[] {
                new BytePair(33),
                new BytePair(34),
                new BytePair(35),
                new BytePair(36),
                new BytePair(64),
                new BytePair(91),
                new BytePair(92),
                new BytePair(93),
                new BytePair(94),
                new BytePair(96),
                new BytePair(123),
                new BytePair(124),
                new BytePair(125),
                new BytePair(126)
            };
            Default = new QPRules((byte)equals, lineLength, literals, exceptions, new BytePair[] {});

            equals = 61;
            lineLength = 0;
            literals = new BytePair[] {
                new BytePair(32, 126)
            };
            exceptions = new BytePair[] {
                new BytePair(33),
                new BytePair(34),
                new BytePair(35),
                new BytePair(36),
                new BytePair(63),
                new BytePair(64),
                new BytePair(91),
                new BytePair(92),
                new BytePair(93),
                new BytePair(94),
                new BytePair(96),
                new BytePair(123),
                new BytePair(124),
                new BytePair(125),
                new BytePair(126)
            };
            // Encoding byte 32 writes byte 95, and decoding byte 95 gives back 32; the constructor
            // also takes both bytes out of the literal set.
            BytePair[] hacks = new BytePair[] {
                new BytePair(32, 95),
            };
            RFC2047 = new QPRules((byte)equals, lineLength, literals, exceptions, hacks);
        }

        public static readonly QPRules Default;
        public static readonly QPRules RFC2047;

        public readonly Byte Escape;
        public readonly int LineLength;
        /// <summary>
        /// One bit per byte value: byte b lives in word b &gt;&gt; 5 at bit b &amp; 31, e.g. byte
        /// 61 is word 1, bit 29.
        /// </summary>
        internal readonly uint[] LiteralTable = new uint[8];

        /// <summary>
        /// Marks each source byte that has a substitution; HackEncodeMap, allocated only when at
        /// least one hack is given, holds its replacement.
        /// </summary>
        internal readonly uint[] HackEncodeTable = new uint[8];
        internal readonly byte[] HackEncodeMap;

        /// <summary>
        /// Marks each replacement byte; HackDecodeMap gives the source byte it decodes back to.
        /// </summary>
        internal readonly uint[] HackDecodeTable = new uint[8];
        internal readonly byte[] HackDecodeMap;

        public QPRules(byte escape, int lineLength, BytePair[] literals, BytePair[] exceptions, BytePair[] hacks) {
            Escape = escape;
            LineLength = lineLength;

            if (literals != null) {
                foreach (BytePair literal in literals) {
                    // Each pair is an inclusive range from First to Second.
                    for (byte b = literal.First; b <= literal.Second; ++b) {
                        LiteralTable[b >> 5] |= (uint) 1 << (b & 31);
                    }
                }
            }
            // Cleared after the literal ranges are applied, so a range that covers the escape byte
            // does not make it literal.
            LiteralTable[Escape >> 5] &= ~((uint) 1 << (Escape & 31));

            {
                // CR and LF join the literal set only when lines have a length limit; with
                // lineLength 0, as for RFC2047, they stay out of it.
                if (lineLength > 0) {
                    byte carriageReturn = 13;
                    LiteralTable[carriageReturn >> 5] |= (uint) 1 << (carriageReturn & 31);
                    byte lineFeed = 10;
                    LiteralTable[lineFeed >> 5] |= (uint) 1 << (lineFeed & 31);
                }
            }

            // Applied after the literals and CR/LF, so an exception removes a byte whatever those
            // steps set.
            if (exceptions != null) {
                foreach (BytePair exception in exceptions) {
                    for (byte b = exception.First; b <= exception.Second; ++b) {
                        LiteralTable[b >> 5] &= ~((uint) 1 << (b & 31));
                    }
                }
            }

            if (hacks != null) {
                foreach (BytePair hack in hacks) {
                    byte source, replacement;
                    source = hack.First;
                    replacement = hack.Second;
                    // Both the source and its replacement leave the literal set, so neither passes
                    // through unchanged.
                    LiteralTable[source >> 5] &= ~((uint) 1 << (source & 31));
                    LiteralTable[replacement >> 5] &= ~((uint) 1 << (replacement & 31));
                    // Only the first hack for a given source sets its encode replacement; a later
                    // pair with the same source still updates the decode side.
                    if ((HackEncodeTable[source >> 5] & (1 << (source & 31))) == 0) {
                        HackEncodeTable[source >> 5] |= (uint) 1 << (source & 31);
                        if (HackEncodeMap == null) {
                            HackEncodeMap = new byte[256];
                        }
                        HackEncodeMap[source] = replacement;
                    }
                    HackDecodeTable[replacement >> 5] |= (uint) 1 << (replacement & 31);
                    if (HackDecodeMap == null) {
                        HackDecodeMap = new byte[256];
                    }
                    // For decoding, the last pair naming a replacement byte wins.
                    HackDecodeMap[replacement] = source;
                }
            }
        }

    }

}

#endregion
