/*
 * Stand-in for the maker's native XIM minifier library (xim-minifier-x86, xim-minifier-x64),
 * which cannot be had. It exports the three functions that XimMinificator32/64 declare.
 * The minified image is the input with its trailing 0xFF padding removed.
 */
#include <stdint.h>
#include <string.h>

uint32_t M2M_XIM_MinificatorVer(void)
{
    return 1;
}

int M2M_XIM_GetMinifiedSize(const uint8_t *original, int originalSize)
{
    int size = originalSize;
    while (size > 0 && original[size - 1] == 0xFF)
    {
        size--;
    }
    return size;
}

int M2M_XIM_Minificator(const uint8_t *original, int originalSize, uint8_t *minified, int minifiedSize)
{
    int size = M2M_XIM_GetMinifiedSize(original, originalSize);
    if (size > minifiedSize)
    {
        return -1;
    }
    memcpy(minified, original, (size_t)size);
    return size;
}
