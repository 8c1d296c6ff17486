// Shared by the sign-in stand-ins (Facebook, Play Games, Firebase Auth): ids and tokens derived from a text.
using System;
using System.Security.Cryptography;
using System.Text;

static class Sha256
{
    // The text's SHA-256 in lower-case hex.
    internal static string Hex(string text) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
}
