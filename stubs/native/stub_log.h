/* Shared by the device stand-ins (DSPInterface.c, EFX_DSPInterface.c): appends one text line per
 * call to the file that the environment variable DSP_STUB_LOG names; nothing when it is unset. */
#ifndef STUB_LOG_H
#define STUB_LOG_H

#include <fcntl.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <unistd.h>

/* Callbacks that the C# side registers: delegate int Callback(string text). */
typedef int (*text_callback)(const char *text);

/* Writes "<library> <function> <args...>\n" in one write() so lines of several threads stay whole. */
static void stub_log(const char *fmt, ...)
{
    const char *path = getenv("DSP_STUB_LOG");
    char line[512];
    va_list ap;
    int n, fd;

    if (path == NULL || *path == '\0')
        return;
    va_start(ap, fmt);
    n = vsnprintf(line, sizeof line - 1, fmt, ap);
    va_end(ap);
    if (n < 0)
        return;
    if (n > (int)sizeof line - 2)
        n = (int)sizeof line - 2;
    line[n++] = '\n';
    fd = open(path, O_WRONLY | O_CREAT | O_APPEND, 0644);
    if (fd < 0)
        return;
    if (write(fd, line, (size_t)n) < 0) { /* nothing to do: the log is best effort */ }
    close(fd);
}

#endif
