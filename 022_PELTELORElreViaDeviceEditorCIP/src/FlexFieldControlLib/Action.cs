/*
 * Names four actions; None comes first and is the enum's default value.
 */
using System;

namespace FlexFieldControlLib
{
    enum Action
    {
        None,
        Trim,
        Home,
        End
    }
}
