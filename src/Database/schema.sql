-- The tables that the controllers and stored procedures read, and the procedures they call.
CREATE TABLE IF NOT EXISTS pengguna (
  pengguna_id INT AUTO_INCREMENT PRIMARY KEY,
  nama VARCHAR(100) NOT NULL,
  nik VARCHAR(20),
  no_telp VARCHAR(20),
  pd_rt VARCHAR(5),
  pd_rw VARCHAR(5)
);
CREATE TABLE IF NOT EXISTS pengguna_file (
  file_id INT AUTO_INCREMENT PRIMARY KEY,
  pengguna_id INT NOT NULL,
  nama VARCHAR(100) NOT NULL,
  file_name VARCHAR(255) NOT NULL,
  file_ext VARCHAR(10) NOT NULL
);
CREATE TABLE IF NOT EXISTS mslayanan (
  layanan_id INT AUTO_INCREMENT PRIMARY KEY,
  nama_layanan VARCHAR(100) NOT NULL,
  syarat TEXT,
  flg CHAR(1) NOT NULL DEFAULT 'N',
  tgl_add DATETIME DEFAULT CURRENT_TIMESTAMP,
  user_add INT,
  tgl_update DATETIME ON UPDATE CURRENT_TIMESTAMP,
  user_update INT
);
CREATE TABLE IF NOT EXISTS msdokumen (
  dok_id INT AUTO_INCREMENT PRIMARY KEY,
  jenis_dok CHAR(1) NOT NULL,
  nama_dok VARCHAR(100) NOT NULL,
  ket VARCHAR(255),
  flg CHAR(1) NOT NULL DEFAULT 'N'
);
CREATE TABLE IF NOT EXISTS mskapal (
  kapal_id INT AUTO_INCREMENT PRIMARY KEY,
  nama VARCHAR(100) NOT NULL,
  flg CHAR(1) NOT NULL DEFAULT 'N'
);
CREATE TABLE IF NOT EXISTS msalat (
  alat_id INT AUTO_INCREMENT PRIMARY KEY,
  nama VARCHAR(100) NOT NULL,
  flg CHAR(1) NOT NULL DEFAULT 'N'
);
-- status: M masuk, P diproses, X ditolak, S selesai.
CREATE TABLE IF NOT EXISTS pengajuan (
  pengajuan_id INT AUTO_INCREMENT PRIMARY KEY,
  pengguna_id INT NOT NULL,
  layanan_id INT NOT NULL,
  alat_id INT,
  tgl_buat DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  status CHAR(1) NOT NULL DEFAULT 'M',
  pesan VARCHAR(255)
);
CREATE TABLE IF NOT EXISTS pengajuan_file (
  file_id INT AUTO_INCREMENT PRIMARY KEY,
  pengajuan_id INT NOT NULL,
  file_name VARCHAR(255) NOT NULL,
  file_ext VARCHAR(10) NOT NULL
);
-- pengguna_id is the operator; status: P diproses, S selesai.
CREATE TABLE IF NOT EXISTS proses (
  proses_id INT AUTO_INCREMENT PRIMARY KEY,
  pengajuan_id INT NOT NULL,
  pengguna_id INT NOT NULL,
  tgl_proses DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  tgl_selesai DATETIME,
  status CHAR(1) NOT NULL DEFAULT 'P',
  ket VARCHAR(255)
);
CREATE TABLE IF NOT EXISTS proses_file (
  file_id INT AUTO_INCREMENT PRIMARY KEY,
  proses_id INT NOT NULL,
  dok_id INT NOT NULL,
  file_name VARCHAR(255) NOT NULL,
  file_ext VARCHAR(10) NOT NULL,
  tgl_upload DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE OR REPLACE VIEW v_proses AS
SELECT p.proses_id, j.pengajuan_id, j.pengguna_id, g.nik, g.no_telp, g.pd_rt, g.pd_rw, a.nama AS alat_tangkap,
  g.nama AS 'Pemohon', l.nama_layanan AS 'Layanan', o.nama AS 'Operator',
  p.tgl_proses AS 'Tanggal Proses', p.tgl_selesai AS 'Tanggal Selesai', p.ket AS 'Keterangan'
FROM proses p
JOIN pengajuan j ON j.pengajuan_id = p.pengajuan_id
JOIN pengguna g ON g.pengguna_id = j.pengguna_id
JOIN mslayanan l ON l.layanan_id = j.layanan_id
LEFT JOIN msalat a ON a.alat_id = j.alat_id
LEFT JOIN pengguna o ON o.pengguna_id = p.pengguna_id;

CREATE OR REPLACE PROCEDURE sp_list_mslayanan()
SELECT l.nama_layanan AS 'Jenis Layanan', l.syarat, l.layanan_id, l.flg,
  l.tgl_add AS 'Tanggal (Add)', a.nama AS 'Pegawai (Add)', l.tgl_update AS 'Tanggal (Update)', u.nama AS 'Pegawai (Update)'
FROM mslayanan l
LEFT JOIN pengguna a ON a.pengguna_id = l.user_add
LEFT JOIN pengguna u ON u.pengguna_id = l.user_update
WHERE l.flg <> 'D' ORDER BY l.nama_layanan;

-- Lists of the combos; '5': the result documents that process p_id has no file of yet.
CREATE OR REPLACE PROCEDURE sp_list_combo(p_jenis VARCHAR(5), p_id VARCHAR(20), p_filter VARCHAR(20))
SELECT dok_id, nama_dok FROM msdokumen
WHERE p_jenis = '5' AND jenis_dok = '2' AND flg <> 'D'
  AND dok_id NOT IN (SELECT dok_id FROM proses_file WHERE proses_id = p_id)
ORDER BY nama_dok;

CREATE OR REPLACE PROCEDURE sp_list_identitas(p_user_id INT)
SELECT nama, file_id, file_name, file_ext FROM pengguna_file WHERE pengguna_id = p_user_id ORDER BY file_id;

CREATE OR REPLACE PROCEDURE sp_list_pengajuan_masuk()
SELECT j.pengajuan_id, j.pengguna_id, g.nama AS 'Pemohon', g.nik, g.pd_rt, g.pd_rw, l.nama_layanan AS 'Layanan',
  a.nama AS alat_tangkap, j.tgl_buat, DATE_FORMAT(j.tgl_buat, '%d-%m-%Y %H:%i') AS 'Tanggal',
  TIMESTAMPDIFF(HOUR, j.tgl_buat, NOW()) AS jam_durasi,
  CONCAT(TIMESTAMPDIFF(HOUR, j.tgl_buat, NOW()) DIV 24, ' hari ', TIMESTAMPDIFF(HOUR, j.tgl_buat, NOW()) MOD 24, ' jam') AS 'Durasi'
FROM pengajuan j
JOIN pengguna g ON g.pengguna_id = j.pengguna_id
JOIN mslayanan l ON l.layanan_id = j.layanan_id
LEFT JOIN msalat a ON a.alat_id = j.alat_id
WHERE j.status = 'M' ORDER BY j.tgl_buat;

CREATE OR REPLACE PROCEDURE sp_list_pengajuan_files(p_pengajuan_id INT)
SELECT CAST(file_id AS CHAR) AS file_id, file_name, file_ext FROM pengajuan_file WHERE pengajuan_id = p_pengajuan_id ORDER BY file_id;

-- Puts a finished process, and its application, back in process.
CREATE OR REPLACE PROCEDURE sp_proses_kembali(p_pengajuan_id INT, p_proses_id INT)
UPDATE proses p JOIN pengajuan j ON j.pengajuan_id = p.pengajuan_id
SET p.status = 'P', p.tgl_selesai = NULL, j.status = 'P'
WHERE p.proses_id = p_proses_id AND j.pengajuan_id = p_pengajuan_id;

CREATE OR REPLACE PROCEDURE sp_list_proses_pengajuan(p_user_id INT)
SELECT v.* FROM v_proses v JOIN proses p ON p.proses_id = v.proses_id
WHERE p.pengguna_id = p_user_id AND p.status = 'P' ORDER BY p.tgl_proses;

CREATE OR REPLACE PROCEDURE sp_list_proses_files(p_proses_id INT)
SELECT f.file_id, f.file_name, f.file_ext, j.pengajuan_id, j.pengguna_id,
  d.nama_dok AS 'Hasil Dokumen', f.tgl_upload AS 'Tanggal Upload'
FROM proses_file f
JOIN proses p ON p.proses_id = f.proses_id
JOIN pengajuan j ON j.pengajuan_id = p.pengajuan_id
JOIN msdokumen d ON d.dok_id = f.dok_id
WHERE f.proses_id = p_proses_id ORDER BY f.file_id;

CREATE OR REPLACE PROCEDURE sp_list_riwayat_proses_opr(p_user_id INT)
SELECT v.* FROM v_proses v JOIN proses p ON p.proses_id = v.proses_id
WHERE p.pengguna_id = p_user_id AND p.status = 'S' ORDER BY p.tgl_selesai DESC;

-- '0' or 0 for p_jenis_data (a process status), p_user_id, p_bulan or p_tahun: all.
CREATE OR REPLACE PROCEDURE sp_list_riwayat_proses_adm(p_jenis_data VARCHAR(5), p_user_id INT, p_bulan INT, p_tahun INT)
SELECT v.* FROM v_proses v JOIN proses p ON p.proses_id = v.proses_id
WHERE (p_jenis_data = '0' OR p.status = p_jenis_data) AND (p_user_id = 0 OR p.pengguna_id = p_user_id)
  AND (p_bulan = 0 OR MONTH(p.tgl_proses) = p_bulan) AND (p_tahun = 0 OR YEAR(p.tgl_proses) = p_tahun)
ORDER BY p.tgl_proses DESC;
