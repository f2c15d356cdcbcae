-- The package database: the installed packages and what their items did. Run each time the
-- database is opened, so every table is created only when it is missing.
CREATE TABLE IF NOT EXISTS PACKAGE_INSTALLATIONS (key INTEGER PRIMARY KEY AUTOINCREMENT, package_file TEXT, timestamp TEXT, cached_id TEXT, cached_version TEXT, cached_name TEXT, cached_vendor TEXT, cached_copyright TEXT, cached_description TEXT, cached_icon TEXT, cached_required_installer_version TEXT);
CREATE TABLE IF NOT EXISTS PACKAGE_ORIGIN (key INTEGER, url TEXT, sku_number TEXT);
CREATE TABLE IF NOT EXISTS PACKAGE_HASH (package_installation_key INTEGER, hash TEXT);
CREATE TABLE IF NOT EXISTS PACKAGE_HIDE (package_installation_key INTEGER, hide_in_ui TEXT);
CREATE TABLE IF NOT EXISTS PACKAGE_BUILD (package_installation_key INTEGER, build TEXT);
CREATE TABLE IF NOT EXISTS PACKAGE_PLUGIN (package_key INTEGER, plugin_guid TEXT, plugin_version TEXT);
CREATE TABLE IF NOT EXISTS PACKAGE_LIBRARY (package_key INTEGER, display_name TEXT);
CREATE TABLE IF NOT EXISTS SELECTED_COMPONENTS (selected_component_id INTEGER, package_installation_key INTEGER);
CREATE TABLE IF NOT EXISTS SELECTED_TARGET_PROFILES (selected_target_profile TEXT, package_installation_key INTEGER);
CREATE TABLE IF NOT EXISTS TARGET_DIRECTORIES (target_directory_id INTEGER, target_directory TEXT, package_installation_key INTEGER);
CREATE TABLE IF NOT EXISTS LOGS (package_installation_key INTEGER, action TEXT, timestamp TEXT, log_file TEXT);
CREATE TABLE IF NOT EXISTS REFERENCE_COUNTERS (item_kind TEXT, item_data_id TEXT, ref_count INTEGER);
CREATE TABLE IF NOT EXISTS ITEM_CHECKSUMS (key INTEGER PRIMARY KEY AUTOINCREMENT, item_kind TEXT, item_data_id TEXT, checksum TEXT);
CREATE TABLE IF NOT EXISTS RECORDED_SUCCESSFUL_INSTALLATION_STEPS (key INTEGER PRIMARY KEY AUTOINCREMENT, package_installation_key INTEGER);
CREATE TABLE IF NOT EXISTS SUCCESSFUL_INSTALLATION_STEPS (key INTEGER PRIMARY KEY AUTOINCREMENT, package_installation_key INTEGER, item_kind TEXT, item_data_id TEXT, target_profile TEXT, call_data_value TEXT);
CREATE TABLE IF NOT EXISTS STRINGS (key INTEGER PRIMARY KEY AUTOINCREMENT, dummy TEXT, text TEXT);
CREATE TABLE IF NOT EXISTS LOCALIZED_STRINGS (string_key INTEGER, culture TEXT, text TEXT);
