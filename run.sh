#!/usr/bin/env bash
# Starts MariaDB with the schema and the REST stand-in, builds, then:
#   bash run.sh test                                        runs the tests under Xvfb
#   bash run.sh start <idPemohon> <idPengajuan> <idProses>  opens the File Hasil Proses window
set -e
cd "$(dirname "$0")"
if ! mariadb -e "SELECT 1" > /dev/null 2>&1; then
  (mysqld_safe > /dev/null 2>&1 &)
  for i in $(seq 60); do mariadb -e "SELECT 1" > /dev/null 2>&1 && break; sleep 1; done
fi
mariadb -e "CREATE DATABASE IF NOT EXISTS bbm; CREATE USER IF NOT EXISTS bbm@'%' IDENTIFIED BY 'bbm'; GRANT ALL ON bbm.* TO bbm@'%';"
mariadb bbm < src/Database/schema.sql
dotnet build tests -nologo -v q
dotnet build stubs/RestServer -nologo -v q
dotnet stubs/RestServer/bin/Debug/net10.0/RestServer.dll src/App.config &
trap "kill $!" EXIT
sleep 2
case "$1" in
  # Mono's file dialog opens in the folder it last used; a test's dialog opens in its own.
  test) rm -f ~/.mono/mwf_config; xvfb-run -a dotnet test tests --no-build ;;
  start) shift; mono src/bin/Debug/net48/Fenlerio.Bbm.exe "$@" ;;
esac
