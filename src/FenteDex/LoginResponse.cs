/*
 * Login reply data: return and control codes plus value and event strings.
 */
using System;
using System.Collections.Generic;

namespace FenteDex
{
    public class LoginResponse
    {
        public int ret_code;
        public int ctl_code;

        public List<String> values;

        public List<String> events;
    }
}
