/* Stand-in for Windows' dwmapi.dll under Mono: the window attribute is not set, and S_OK is returned. */
int DwmSetWindowAttribute(void *hwnd, int attribute, const void *attrValue, int attrSize)
{
    return 0;
}
