<?xml version="1.0" encoding="utf-8"?>
<!-- The drive tool's profile: no version constraints, so every plug-in beside the platform loads. -->
<Profile />
